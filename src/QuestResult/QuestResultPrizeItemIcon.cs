/*
 * Shows one rank prize on the quest result screen. Setup picks an icon sprite, a display name and
 * the count text from the prize's type, and the owning view assigns an index and the hover and
 * release callbacks through the Set methods. Start begins loading an achievement animation, and
 * the load callback stops it as soon as it is ready. StartAchievementMove plays that animation
 * once, but only after the load callback has set isLoad; until then it returns false, so a caller
 * can poll it each frame. Pointer enter passes this icon to the hover callback so the view can
 * read Prize and the icon's position, while exit, and release in SP mode, fire the off callback.
 */
using Quavibex.Models;
using UniRx;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
    /// <summary>
    /// 討伐戦リザルトの報酬ランクの個別コンポーネント
    /// </summary>
    public class QuestResultPrizeItemIcon : MonoBehaviour, IEventSystemHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// 報酬の個数テキスト
        /// </summary>
        [SerializeField]
        Text m_itemNumText;
        /// <summary>
        /// 報酬のアイテムの画像
        /// </summary>
        [SerializeField]
        Image itemImage;

        [SerializeField]
        private Sprite moneySprite;
        [SerializeField]
        private Sprite battleCoinSprite;
        [SerializeField]
        private Sprite magicSprite;

        [SerializeField]
        private GameObject achivementImage;
        [SerializeField]
        private UILWFPlayer achivementLwf;
        [SerializeField]
        private Button iconButton;

        /// <summary>
        /// Display name chosen by Setup: a fixed label for each of the three currency types, a name
        /// from the prize otherwise. It stays null until Setup runs, or when the prize type matches
        /// no case.
        /// </summary>
        private string m_itemName;
        QuestFinish.RankPrize prize;

        /// <summary>
        /// アイテムを詳細を表示する
        /// </summary>
        event Action m_eventClick;

        /// <summary>
        /// マウスオンのイベント
        /// </summary>
        event Action<QuestResultPrizeItemIcon> m_onMouseEvent;
        /// <summary>
        /// マウスオフのイベント
        /// </summary>
        event Action m_offMouseEvent;
        /// <summary>
        /// アチーブメントのロードが終了したか
        /// </summary>
        bool isLoad;
        /// <summary>
        /// 達成の演出を再生したか
        /// </summary>
        bool isPlay;
        /// <summary>
        /// 自分のインデックス
        /// </summary>
        int m_index;

        /// <summary>
        /// The view reads this in its hover handler to build the tooltip and also writes it right
        /// after Setup, which already stores the same value.
        /// </summary>
        public QuestFinish.RankPrize Prize
        {
            set { prize = value; }
            get { return prize; }
        }

        private void Start()
        {
            isPlay = false;
            // The load callback sets isLoad and stops the movie, so the animation holds still
            // until StartAchievementMove plays it; before that callback runs, StartAchievementMove
            // returns false.
            achivementLwf.Load((Board) =>OnLoadLwfPlayer(Board));

            // Button clicks route through OnClickButton, which invokes whatever was last passed to
            // SetEventClick.
            iconButton.OnClickAsObservable()
                      .Subscribe(_=> OnClickButton());
        }

        public void Setup(QuestFinish.RankPrize prize)
        {
            this.prize = prize;
            // Types 0 to 2 are currencies with a serialized sprite and an amount. Types 3 and 4
            // load item and equipment icons by iconId with a quantity. Types 5 and 6 load a card
            // or recipe icon and leave the count empty. Any other value leaves the sprite, name
            // and text as they were.
            switch (this.prize.prizeType)
            {
                
                case 0:
                    itemImage.sprite = moneySprite;
                    m_itemName = "界貨";
                    m_itemNumText.text = this.prize.money.ToString();
                    break;
                case 1:
                    itemImage.sprite = battleCoinSprite;
                    m_itemName = "戦貨";
                    m_itemNumText.text = this.prize.battleCoin.ToString();
                    break;
                case 2:
                    itemImage.sprite = magicSprite;
                    m_itemName = "御統珠";
                    m_itemNumText.text = this.prize.magic.ToString();
                    break;
                case 3:
					itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(prize.iconId));
                    m_itemName = this.prize.itemName;
                    m_itemNumText.text = this.prize.quantity.ToString();
                    break;
                case 4:
					itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(prize.iconId));
                    m_itemName = this.prize.itemName;
                    m_itemNumText.text = this.prize.quantity.ToString();
                    break;
                case 5:
					itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(prize.cardId));
                    m_itemName = this.prize.cardName;
                    m_itemNumText.text = string.Empty;
                    break;
                case 6:
					// Recipe prizes take their icon from the equipment icon path, keyed by
					// recipeId rather than iconId.
					itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(prize.recipeId));
                    m_itemName = this.prize.recipeName;
                    m_itemNumText.text = string.Empty;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// ランキングを表示から紐づけしたインデックスを設定します
        /// </summary>
        /// <param name="index">Index.</param>
        public void SetupIndex(int index)
        {
            m_index = index;
        }

        public int GetIndex()
        {
            return m_index;
        }


        public string GetName()
        {
            return m_itemName;
        }

        public void SetUpAchievement(bool disp)
        {
            // The view passes true when the prize's rank point was already reached before this
            // run, so the image shows at once without the animation.
            achivementImage.SetActive(disp);
        }

        public bool StartAchievementMove()
        {
            //ロードが完了したら演出再生
            if (isLoad && !isPlay)
            {
                //演出再生
                achivementLwf.Play();
                isPlay = true;
            }

            return isPlay;
        }

            /// <summary>
            /// マウスオンのイベント登録
            /// </summary>
            /// <param name="onMouseEvent">On mouse event.</param>
            public void SetOnMouseEvent(Action<QuestResultPrizeItemIcon> onMouseEvent)
        {
            // Assignment replaces any earlier handler rather than adding another one.
            m_onMouseEvent = onMouseEvent;
        }

        /// <summary>
        /// マウスオフのイベントを登録
        /// </summary>
        /// <param name="offMouseEvent">Off mouse event.</param>
        public void SetOffMouseEvent(Action offMouseEvent)
        {
            m_offMouseEvent = offMouseEvent;
        }

        /// <summary>
        /// マウスオンのイベント
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (m_onMouseEvent != null)
            {
                m_onMouseEvent(this);
            }
        }

        /// <summary>
        /// マウスオフのイベント
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (m_offMouseEvent != null)
            {
                m_offMouseEvent();
            }
        }
        /// <summary>
        /// ドラッグ終了イベント
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerUp(PointerEventData eventData)
        {
            //SPモード以外では何もしない
            if (!ConfigService.Instance.General.IsSP())
            {
                return;
            }

            // Only in SP mode does a pointer release also fire the off callback, hiding whatever
            // the enter callback showed; in other modes only pointer exit does.
            if (m_offMouseEvent != null)
            {
                m_offMouseEvent();
            }

        }
        /// <summary>
        /// ロードが終了したら呼ばれる
        /// </summary>
        /// <param name="Board">Board.</param>
        private void OnLoadLwfPlayer(LWF.Movie Board)
        {
            // The loaded flag is set before the movie is stopped, and the stopped movie stays idle
            // until StartAchievementMove plays it.
            isLoad = true;
            achivementLwf.Stop();
        }

        /// <summary>
        /// Sets the event click.
        /// </summary>
        /// <param name="eventClick">Event click.</param>
        public void SetEventClick(Action eventClick)
        {
            m_eventClick = eventClick;
        }

        private void OnClickButton()
        {
            // A click does nothing when SetEventClick was never called.
            if (m_eventClick != null)
            {
                m_eventClick();
            }
        }

    }
}
