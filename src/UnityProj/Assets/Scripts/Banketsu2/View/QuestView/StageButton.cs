/*
 * One stage entry in a stage list. It shows the stage title and a badge (new, or the clear rank),
 * reports clicks with its stage and list index, and manages the select and hover overlays.
 * isClickButton marks the selected stage, and while it is set, clicks and hover changes are
 * ignored. isOverButton tracks whether the hover overlay is shown, so pointer enter and exit act
 * only on a change. Selection is set from outside through ChangeClickButton; a click alone does
 * not select the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavibex.Models;
using UniRx;

namespace Quavibex
{
    public class StageButton : MonoBehaviour, IEventSystemHandler,
        IPointerUpHandler,
        IPointerEnterHandler,
        IPointerExitHandler
    {
        [SerializeField]
        private Button button;

        [SerializeField]
        private VerticalText titleText;

        [SerializeField]
        private GameObject rankObject;

        [SerializeField]
        private BadgeLwf rankPrefab;

        [SerializeField]
        private GameObject selectObject;

        [SerializeField]
        private GameObject overObject;

        private QuestStage info;

        private int index;

        private bool isClickButton;

        private bool isOverButton;

        public event Action<QuestStage, int> onClickEvent;

        private void Awake()
        {
            isOverButton = false;
            isClickButton = false;
            button.OnClickAsObservable().Subscribe(_ => OnClick());
        }

        /// <summary>
        /// Meant to be called after Awake. A new stage gets the new badge and no rank, and a
        /// cleared stage gets a rank badge. A stage that is neither new nor cleared gets no badge.
        /// </summary>
        public void setup(QuestStage info, int index)
        {
            this.index = index;
            this.info = info;

            titleText.SetInputText(this.info.questName);

            if (this.info.isNew)
            {
                var new1 = GameObject.Instantiate(rankPrefab);
                new1.transform.SetParent(rankObject.transform, false);
                new1.ChangeAnimation("new");
            }
            else if (this.info.clearCount > 0)
            {
                var rank = GameObject.Instantiate(rankPrefab);
                rank.transform.SetParent(rankObject.transform, false);
                // Ranks 0, 1 and 2 select plum, bamboo and pine; any other rank keeps the prefab's
                // default animation.
                switch (this.info.rank)
                {
                    case 0:
                        rank.ChangeAnimation("plum");
                        break;
                    case 1:
                        rank.ChangeAnimation("bamboo");
                        break;
                    case 2:
                        rank.ChangeAnimation("pine");
                        break;
                }
            }
        }

        /// <summary>
        /// Selecting shows only the select overlay. Deselecting hides both overlays and resets
        /// hover tracking, so the next pointer enter shows the hover overlay again.
        /// </summary>
        public void ChangeClickButton(bool isClick)
        {
            this.isClickButton = isClick;

            if (!this.isClickButton)
            {
                this.selectObject.SetActive(false);
                this.overObject.SetActive(false);

                this.isOverButton = false;
            }
            else
            {
                this.selectObject.SetActive(true);
                this.overObject.SetActive(false);

                this.isOverButton = true;
            }
        }

        private void OnClick()
        {
            // isClick が true ならば処理を行わない
            if (isClickButton)
            {
                return;
            }

            if (onClickEvent == null)
            {
                return;
            }

            // Passes the stage and the index given to setup. Nothing here changes the selected
            // state or the overlays.
            onClickEvent(info, index);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // isClickButton が true のとき以下はしない
            if (isClickButton)
            {
                return;
            }

            // Guards against showing the overlay twice when enter arrives while hover is already
            // tracked.
            if (isOverButton)
            {
                return;
            }

            this.overObject.SetActive(true);

            this.isOverButton = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // isClickButton が true のとき以下はしない
            if (isClickButton)
            {
                return;
            }

            // Exit without a tracked hover does nothing, which keeps isOverButton matched to the
            // overlay's visibility.
            if (!isOverButton)
            {
                return;
            }

            this.overObject.SetActive(false);
            this.isOverButton = false;
        }

        /// <summary>
        /// Only in the SP configuration does releasing the pointer also clear the hover overlay,
        /// the same way pointer exit does.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            // SPのみやってくれ
            if (!ConfigService.Instance.General.IsSP())
            {
                return;
            }

            // isClickButton が true のとき以下はしない
            if (isClickButton)
            {
                return;
            }

            if (!isOverButton)
            {
                return;
            }

            this.overObject.SetActive(false);
            this.isOverButton = false;
        }
    }
}
