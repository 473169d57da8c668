/*
 * A chapter button for the festival quest screen. setup stores the QuestChapter and loads the
 * button sprite by an id built from the part and chapter ids. It then adds one status badge: "new"
 * if the chapter is new, otherwise one chosen by rank. Hovering shows selectObject, leaving hides
 * it, and in SP mode releasing the pointer hides it as well. A click on the Unity Button raises
 * onClickEvent with the chapter.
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
    /// チャプタボタンの処理
    /// </summary>
    public class FestivalChapterButton : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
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

        //-------------------------------------------------
        // FIELD
        //-------------------------------------------------
        /// <summary>
        /// クリックイベント
        /// </summary>
        public event Action<QuestChapter> onClickEvent;

        /// <summary>
        /// ボタンにマウスオンの有無
        /// </summary>
        private bool isOverButton;

        /// <summary>
        /// 情報
        /// </summary>
        private QuestChapter info;

        //-------------------------------------------------
        // MONOBEHAVIOR
        //-------------------------------------------------
        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Start()
        {
            // Start runs after Awake and before the first frame. A setup call made right after
            // Instantiate therefore runs before this.
            this.isOverButton = false;
            this.button.OnClickAsObservable().Subscribe(_ => this.OnClick());
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="info"></param>
        /// <param name="index"></param>
        public void setup(QuestChapter info, int index)
        {
            // OnClick sends this object to subscribers.
            this.info = info;

            // Each id is padded to four digits and the two are joined. For example, partId "3" and
            // chapterId "12" give "00030012", which parses to 30012. Both ids must parse as int.
            string imageId = (int.Parse(this.info.partId).ToString("0000") + int.Parse(this.info.chapterId).ToString("0000"));
            this.button.image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEventChapterButtonIconPath(int.Parse(imageId)));

            // The "new" badge takes precedence over any rank.
            if (this.info.isNew)
            {
                statusObject.gameObject.SetActive(true);
                // Badges are added as children without removing old ones, so each setup call adds
                // one more.
                BadgeLwf badge = Instantiate(this.statusPrefab);
                badge.transform.SetParent(statusObject.transform, false);
                badge.ChangeAnimation("new");
            }
            else
            {
                // Rank 0 hides the status, 1 shows "success" and 2 shows "great". Other values add
                // no badge and leave statusObject as it was.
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
        }

        //-------------------------------------------------
        // Interface Methods
        //-------------------------------------------------
        /// <summary>
        /// ボタンがカーソルでクリックされた時の動作
        /// </summary>
        private void OnClick()
        {
            // There is no null check, so a handler must be attached before the button is clicked.
            // The window attaches it before calling setup.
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

            // In SP mode, releasing the pointer clears a shown highlight the same way exit does.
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
        }
	}
}
