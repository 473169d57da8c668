/*
 * A stage (episode) button. setup shows the quest name in vertical text and adds a badge: "new"
 * for a new stage, otherwise one chosen by rank once the stage has been cleared. It keeps two
 * flags. isClickButton is the selection that the owner sets through ChangeClickButton.
 * isOverButton tracks the hover highlight. While the button is selected, selectObject is shown,
 * overObject is hidden, and hover and clicks are ignored. When not selected, enter shows
 * overObject and exit hides it. In SP mode, releasing the pointer hides it as well.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using System;

namespace Quavibex
{
    /// <summary>
    /// 話数ボタン
    /// </summary>
    public class FestivalStageButton : MonoBehaviour, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
        //-------------------------------------------------
        // EDITOR VALUE
        //-------------------------------------------------
        /// <summary>
        /// 話数ボタン
        /// </summary>
        [SerializeField]
        private Button button;

        /// <summary>
        /// タイトルテキスト
        /// </summary>
        [SerializeField]
        private VerticalText titleText;

        /// <summary>
        /// ランクオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject rankObject;

        /// <summary>
        /// ランクのプレハブ
        /// </summary>
        [SerializeField]
        private BadgeLwf rankPrefab;

        /// <summary>
        /// 選択オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject selectObject;

        /// <summary>
        /// マウスオーバーオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject overObject;

        //-------------------------------------------------
        // FIELD
        //-------------------------------------------------
        /// <summary>
        /// クリックイベント
        /// </summary>
        public event Action<QuestStage,int> onClickEvent;

        /// <summary>
        /// クリック状態
        /// </summary>
        private bool isClickButton;

        /// <summary>
        /// ボタンにマウスオンの有無
        /// </summary>
        private bool isOverButton;

        /// <summary>
        /// クエストステージ情報
        /// </summary>
        private QuestStage info;

        /// <summary>
        /// クエストステージの番号
        /// </summary>
        private int index;

        //-------------------------------------------------
        // MONOBEHAVIOR
        //-------------------------------------------------
        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Awake()
        {
            // Awake runs during Instantiate, so the flags and click subscription exist before the
            // owner calls setup or ChangeClickButton.
            this.isOverButton = false;
            this.isClickButton = false;
            this.button.OnClickAsObservable().Subscribe(_ => this.OnClick());
        }

        //-------------------------------------------------
        // METHOD
        //-------------------------------------------------
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="info"></param>
        /// <param name="index"></param>
        public void setup(QuestStage info, int index)
        {
            // index is the position in the owner's stage list and is sent back with each click.
            this.index = index;
            this.info = info;

            this.titleText.SetInputText(this.info.questName);

            // A new stage gets only the "new" badge, whatever its clear count or rank.
            if (this.info.isNew)
            {
                BadgeLwf badge = Instantiate(this.rankPrefab);
                badge.transform.SetParent(rankObject.transform, false);
                badge.ChangeAnimation("new");
            }
            else
            {
                // A stage with clearCount 0 gets no badge, even if rank is set.
                if (this.info.clearCount > 0)
                {
                    BadgeLwf badge = Instantiate(this.rankPrefab);
                    badge.transform.SetParent(rankObject.transform, false);

                    // Rank 0 plays "plum", 1 "bamboo" and 2 "pine". Any other rank keeps the badge
                    // with its prefab default.
                    switch (this.info.rank)
                    {
                        case 0: // クリアなし
                            badge.ChangeAnimation("plum");
                            break;
                        case 1: // 一般クリア
                            badge.ChangeAnimation("bamboo");
                            break;
                        case 2: // 大金星
                            badge.ChangeAnimation("pine");
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 選択ボタンを更新する
        /// </summary>
        /// <param name="isClick"></param>
        public void ChangeClickButton(bool isClick)
        {
            this.isClickButton = isClick;

            if (!this.isClickButton)
            {
                this.selectObject.SetActive(false);
                // Deselecting hides both the select and hover visuals and clears hover, so the
                // next enter shows the hover again.
                this.overObject.SetActive(false);

                this.isOverButton = false;
            }
            else
            {
                this.selectObject.SetActive(true);
                // While selected, only the selection visual shows; the hover visual is hidden.
                this.overObject.SetActive(false);

                // Hover counts as on while selected, which keeps it consistent with the guards in
                // enter and exit.
                this.isOverButton = true;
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
            // Clicking the already selected stage raises nothing.
            if (this.isClickButton)
            {
                return;
            }

            if(this.onClickEvent == null)
            {
                return;
            }

            this.onClickEvent(this.info, this.index);
        }

        /// <summary>
        /// ボタンにポインタが重なった時の動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // While selected, hover leaves the visuals alone.
            if (this.isClickButton)
            {
                return;
            }

            // Ignores a repeated enter while the hover visual is shown.
            if (this.isOverButton)
            {
                return;
            }

            this.overObject.SetActive(true);
            this.isOverButton = true;
        }

        /// <summary>
        /// ボタンから、ポインタが立ち去る動作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            // While selected, leaving changes nothing.
            if (this.isClickButton)
            {
                return;
            }

            // Hides only a hover visual that enter showed.
            if (!this.isOverButton)
            {
                return;
            }

            this.overObject.SetActive(false);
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
                // Outside SP mode, only pointer exit clears hover.
                return;
            }

            // In SP mode, release clears hover only when the stage is not selected and hover is
            // shown.
            if (this.isClickButton)
            {
                return;
            }

            if (!this.isOverButton)
            {
                return;
            }

            this.overObject.SetActive(false);
            this.isOverButton = false;
        }
	}
}
