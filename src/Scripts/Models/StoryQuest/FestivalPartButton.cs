/*
 * A part button for the festival quest screen. setup stores the QuestPart and loads the button
 * sprite by the numeric partId. It adds a status badge: "new" if the part is new, otherwise one
 * chosen by rank. It then shows the event badge when the user's event badge list has a matching
 * entry. Hover shows selectObject and leaving hides it; in SP mode releasing the pointer hides it
 * too. A click raises onClickEvent with the part.
 */
using Quavibex.Models;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// 節ボタンの制御
    /// </summary>
    public class FestivalPartButton : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
        //-------------------------------------------------
        // EDITOR VALUE
        //-------------------------------------------------
        /// <summary>
        /// ボタン
        /// </summary>
        [SerializeField]
        private Button button;

        /// <summary>
        /// ステータス
        /// </summary>
        [SerializeField]
        private GameObject statusObject;

        /// <summary>
        /// ステータスのプレハブ
        /// </summary>
        [SerializeField]
        private BadgeLwf statusPrefab;

        /// <summary>
        /// 選択オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject selectObject;

        /// <summary>
        /// イベントバッジ
        /// </summary>
        [SerializeField]
        private Image eventBadge;

        /// <summary>
        /// 乾杯祭バッジスプライト
        /// </summary>
        [SerializeField]
        private Sprite eventKangeisaiSprite;

        //-------------------------------------------------
        // FIELD
        //-------------------------------------------------
        /// <summary>
        /// クリックイベント
        /// </summary>
        public event Action<QuestPart> onClickEvent;

        /// <summary>
        /// ボタンにマウスオンの有無
        /// </summary>
        private bool isOverButton;

        /// <summary>
        /// クエストの情報
        /// </summary>
        private QuestPart info;

        //-------------------------------------------------
        // MONOBEHAVIOR
        //-------------------------------------------------
        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Start()
        {
            // Start runs after a setup call made right after Instantiate, so hover starts cleared
            // either way.
            this.isOverButton = false;
            this.button.OnClickAsObservable().Subscribe(_ => this.OnClick());
        }

        /// <summary>
        /// クエストの項目のセットアップ
        /// </summary>
        /// <param name="info"></param>
        public void setup(QuestPart info)
        {
            this.info = info;
            // partId is parsed as int for the icon path, so it must be numeric.
            this.button.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetFestivalPartButtonIconPath(int.Parse(this.info.partId)));

            // The "new" badge takes precedence over rank.
            if (this.info.isNew)
            {
                statusObject.gameObject.SetActive(true);
                // Each setup call adds another badge child; old badges are not removed.
                BadgeLwf badge = Instantiate(this.statusPrefab);
                badge.transform.SetParent(statusObject.transform, false);
                badge.ChangeAnimation("new");
            }
            else
            {
                // Rank 0 hides the status, 1 shows "success" and 2 shows "great". Other values
                // leave statusObject untouched.
                switch (this.info.rank)
                {
                    case 0: // クリアなし
                        statusObject.gameObject.SetActive(false);
                        break;
                    case 1: // 一般クリア
                        statusObject.gameObject.SetActive(true);
                        BadgeLwf badge1 = Instantiate(this.statusPrefab);
                        badge1.transform.SetParent(statusObject.transform, false);
                        badge1.ChangeAnimation("success");
                        break;
                    case 2: // 大金星
                        statusObject.gameObject.SetActive(true);
                        BadgeLwf badge2 = Instantiate(this.statusPrefab);
                        badge2.transform.SetParent(statusObject.transform, false);
                        badge2.ChangeAnimation("great");
                        break;
                    default:
                        break;
                }
            }

            // イベントバッジフラグがたっていたら付与する
            UserStatus userStatus = SingletonComponent<UserService>.Instance.status;
            // A user with no event badge list gets no event badge.
            if (userStatus.eventBadges != null)
            {
                for (int i = 0; i < userStatus.eventBadges.Count; i++)
                {
                    // An entry matches only when viewId is VIEW_ID_EVENT, setId is
                    // KANGESAI_PART_SET_ID, and generalId1 as text equals partId. For example,
                    // partId "7" matches generalId1 7, but "07" would not.
                    if (userStatus.eventBadges[i].viewId == Constants.VIEW_ID_EVENT
                        && userStatus.eventBadges[i].setId == Constants.KANGESAI_PART_SET_ID
                        && info.partId == userStatus.eventBadges[i].generalId1.ToString())
                    {
                        // The badge is only ever turned on here. Without a match, it keeps the
                        // state it already had.
                        this.eventBadge.gameObject.SetActive(true);
                        this.eventBadge.sprite = eventKangeisaiSprite;
                        // Resizes the Image to the sprite's own pixel size.
                        this.eventBadge.SetNativeSize();
                    }
                }
            }
        }

        //-------------------------------------------------
        // Interface Methods
        //-------------------------------------------------
        /// <summary>
        /// ボタンがクリックされた時の動作
        /// </summary>
        private void OnClick()
        {
            // No null check: the part window attaches the handler before calling setup.
            this.onClickEvent(this.info);
        }

        /// <summary>
        /// ボタンにポインタが重なった時の動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Ignores a repeated enter while the highlight is shown.
            if (this.isOverButton)
            {
                return;
            }

            this.selectObject.SetActive(true);
            this.isOverButton = true;
        }

        /// <summary>
        /// ボタンから、ポインタが立ち去る動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            // Hides only a highlight that enter showed.
            if (!this.isOverButton)
            {
                return;
            }

            this.selectObject.SetActive(false);
            this.isOverButton = false;
        }

        /// <summary>
        /// ボタンから、ポインタが離れた時の動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerUp(PointerEventData eventData)
        {
            // sp mode only
            if (!ConfigService.Instance.General.IsSP())
            {
                // Outside SP mode, only pointer exit clears the highlight.
                return;
            }

            // In SP mode, releasing the pointer clears a shown highlight like exit does.
            if (!this.isOverButton)
            {
                return;
            }

            this.selectObject.SetActive(false);
            this.isOverButton = false;
        }

        //----------------------------------------
        // CONSTANTS
        //----------------------------------------
        /// <summary>
        /// 定数
        /// </summary>
        private static class Constants
        {
            public const int STATUS_TYPE_CLEAR = 0;
            public const int STATUS_TYPE_PLAYING = 1;
            public const int STATUS_TYPE_NEW = 2;
            public const int TYPE_NO_OPEN_QUEST = 1;
            /// <summary>
            /// VIEW_ID_EVENT and KANGESAI_PART_SET_ID are the values setup's event badge check
            /// compares against.
            /// </summary>
            public const int VIEW_ID_EVENT = 2;
            public const int KANGESAI_PART_SET_ID = 5;
        }
	}
}
