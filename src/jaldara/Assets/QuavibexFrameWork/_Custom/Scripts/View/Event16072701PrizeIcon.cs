/*
 * One reward slot on the event page. SetupInfo shows the reward's first item and its quantity,
 * shows whether it can be claimed or was already received, and hooks hover events that show the
 * item name in a tooltip. The receive button, subscribed once in Awake, reports this icon's rank
 * to the handler given through SetEventClick.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 祭事報酬のアイコン
    /// </summary>
    public class Event16072701PrizeIcon : MonoBehaviour
    {
        /// <summary>
        /// アイコン画像
        /// </summary>
        [SerializeField]
        Image iconImage;

        /// <summary>
        /// マウスオーバーファンクション参照
        /// </summary>
        [SerializeField]
        Event16072701MouseOverIcon mouseOverIcon;

        /// <summary>
        /// 受取ボタン
        /// </summary>
        [SerializeField]
        Button recieveButton;

        /// <summary>
        /// 受取ボタン
        /// </summary>
        [SerializeField]
        GameObject recieveImage;

        /// <summary>
        /// アチーブメントアイコン
        /// </summary>
        [SerializeField]
        GameObject achiveIcon;

        /// <summary>
        /// マウスオーバー時のトゥールチップ
        /// </summary>
        [SerializeField]
        GameObject toolthip;

        /// <summary>
        /// マウスオーバー時のトゥールチップテキスト
        /// </summary>
        [SerializeField]
        Text toolthipText;

        /// <summary>
        /// アチーブメントアイコン
        /// </summary>
        [SerializeField]
        Text quentityText;

        Quavibex.Models.Event16072701.Prize.PrizeChild m_prizeInfo;
        /// <summary>
        /// 1-based rank given by SetupInfo and passed back on click.
        /// </summary>
        int m_prizeRank;

        /// <summary>
        /// 報酬受け取りイベント
        /// </summary>
        event System.Action<int> m_eventClick;

        void Awake()
        {
            // Subscribing in Awake rather than in SetupInfo keeps one subscription however often
            // SetupInfo is called.
            recieveButton.OnClickAsObservable().Subscribe( _ =>
            {
                OnPrizeButton();
            } );
        }


        /// <summary>
        /// 情報を設定する
        /// </summary>
        public void SetupInfo(Quavibex.Models.Event16072701.Prize.PrizeChild prizeInfo, bool complete, int prizeRank)
        {
            m_prizeInfo = prizeInfo;
            m_prizeRank = prizeRank;
            // Only the first entry of prizeList is used for the icon and the quantity, so the list
            // must not be empty.
            iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((int)prizeInfo.prizeList[0].iconId), BundleCacheLevel.MIN, false);

            quentityText.text = m_prizeInfo.prizeList[0].quantity.ToString();

            // complete means enough missions are done for this rank. A received reward then shows
            // the achievement and received markers and hides the button, while an unreceived one
            // keeps the button active.
            if (complete)
            {
                // アチーブメント
                achiveIcon.SetActive(m_prizeInfo.recieved);
                // 報酬・リーズド
                recieveImage.SetActive(m_prizeInfo.recieved);
                recieveButton.gameObject.SetActive(!m_prizeInfo.recieved);
            }
            else
            {
                achiveIcon.SetActive(false);
                // Below the threshold only interactable is switched off; the button's active state
                // is left as it was.
                recieveButton.interactable = false;
            }

            // マウスオーバー
            mouseOverIcon.SetEventMouseOver(OnRuneMouseEvent);
            // The handlers are reassigned on each call; the setters replace rather than add.
            mouseOverIcon.SetEventMouseOut(OffRuneMouseEvent);
        }

        /// <summary>
        /// オンマウスホバーボタン
        /// </summary>
        void OnRuneMouseEvent()
        {
            toolthip.SetActive(true);
            // The tooltip text is refreshed on every hover from the current m_prizeInfo.
            toolthipText.text = m_prizeInfo.prizeList[0].itemName;
        }

        /// <summary>
        /// オフマウスホバーボタン
        /// </summary>
        void OffRuneMouseEvent()
        {
            toolthip.SetActive(false);
        }

        public void SetEventClick(System.Action<int> eventClick)
        {
            m_eventClick = eventClick;
        }

        void OnPrizeButton()
        {
            if (m_eventClick != null)
            {
                m_eventClick(m_prizeRank);
            }
        }
    }
}
