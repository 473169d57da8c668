/*
 * Shows a quest stage's title, description and recommended level, with two toggle buttons that
 * open either a drop list or a target list below it. Only one detail panel is open at a time;
 * switching stages with updateWindow re-runs setup on whichever panel is open. The formation
 * button notifies onClickFormationSelectEvent and then opens a deck selection view, which
 * subclasses replace.
 */
using System;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class InformationWindow : MonoBehaviour {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text detailText;
        [SerializeField]
        private Text properLevelText;
        [SerializeField]
        private InformationButton getItemButton;
        [SerializeField]
        private InformationButton targetButton;
        [SerializeField]
        private Button unitButton;
		[SerializeField]private GetItemWindow getItemWindowPrefab;
		[SerializeField]private TargetWindow targetWindowPrefab;
		[SerializeField]private GameObject targetGameObject;

        protected QuestStage info;

        public delegate void OnCloseEvent(QuestStage stage);

        /// <summary>
        /// With no delegate assigned, the formation button does nothing.
        /// </summary>
        public OnCloseEvent onClickFormationSelectEvent;

		private enum eDetailWindowType
		{
			NON = 0,
			GET_ITEM  = 1,
			TARGET  = 2,
		}

		/// <summary>
		/// Records which detail panel is open, so the toggles know whether to close theirs or swap.
		/// </summary>
		private eDetailWindowType viewDetailWindowType = eDetailWindowType.NON;

		private GetItemWindow detailGetItemWindow;
		private TargetWindow detailTargetWindow;

        /// <summary>
        /// Toggle buttons are wired once in Awake, while the formation button is subscribed in
        /// setup.
        /// </summary>
        void Awake() {
            this.getItemButton.onClickEvent += this.OnClickGetItemButton;
            this.targetButton.onClickEvent += this.OnClickTargetButton;
        }

        public void setup(QuestStage info) {
            this.info = info;

            this.unitButton.OnClickAsObservable().Subscribe(_ => {
                this.OnClickUnitButton();
            });

			this.setDetailWindow ();
        }

        /// <summary>
        /// Refreshes the texts and the open detail panel for a new stage without closing that
        /// panel.
        /// </summary>
        public void updateWindow(QuestStage info) {
            this.info = info;

            this.setDetailWindow ();
            
			//アイテムウィンドウとターゲットウィンドウが起動しているか
			if (viewDetailWindowType == eDetailWindowType.GET_ITEM) {
				detailGetItemWindow.setup (this.info, GetItemWindow.WindowType.Quest);
			} else if(viewDetailWindowType == eDetailWindowType.TARGET) {
				detailTargetWindow.setup (this.info, TargetWindow.WindowType.Quest);
			}
        }

        private void setDetailWindow() {
            this.titleText.text = this.info.questName;
            this.detailText.text = this.info.description;

			// A targetLv of zero or less shows "問わず" instead of a number.
			if (this.info.targetLv > 0) {
				this.properLevelText.text = this.info.targetLv.ToString ();
			} else {
				this.properLevelText.text = "問わず";
			}
        }

        /// <summary>
        /// Clicking while the drop list is open closes it; otherwise any target list is cleared and
        /// a new drop list is created, with the button sprites updated to match.
        /// </summary>
        private void OnClickGetItemButton()
		{
			if (viewDetailWindowType == eDetailWindowType.GET_ITEM) {
				viewDetailWindowType = eDetailWindowType.NON;
				this.destroyGetItemWindow ();
				getItemButton.ChangeClickButton(false);
			} else {
				if(viewDetailWindowType == eDetailWindowType.TARGET)
				{
					// destroyGetItemWindow empties the whole container, so it also closes the
					// target list.
					this.destroyGetItemWindow();
				}

				detailGetItemWindow = Instantiate(getItemWindowPrefab);
				detailGetItemWindow.transform.SetParent(targetGameObject.transform, false);
				detailGetItemWindow.setup(this.info, GetItemWindow.WindowType.Quest);
				viewDetailWindowType = eDetailWindowType.GET_ITEM;
				getItemButton.ChangeClickButton(true);
				targetButton.ChangeClickButton(false);
			}
			
			// The tutorial checkpoint runs on both open and close.
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		/// <summary>
		/// Same toggle as the drop button, mirrored for the target list.
		/// </summary>
		private void OnClickTargetButton()
		{
			
			if (this.viewDetailWindowType == eDetailWindowType.TARGET) {
				this.viewDetailWindowType = eDetailWindowType.NON;
				destroyGetItemWindow ();
				targetButton.ChangeClickButton(false);
			} else {
				if(this.viewDetailWindowType == eDetailWindowType.GET_ITEM)
				{
					this.destroyGetItemWindow();
				}
				detailTargetWindow = Instantiate(targetWindowPrefab);
				detailTargetWindow.transform.SetParent(targetGameObject.transform, false);
				detailTargetWindow.setup(this.info, TargetWindow.WindowType.Quest);
				viewDetailWindowType = eDetailWindowType.TARGET;
				getItemButton.ChangeClickButton(false);
				targetButton.ChangeClickButton(true);
			}

			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		/// <summary>
		/// Base behaviour opens DeckSelectView with this stage; the festival and week subclasses
		/// override it with their own views.
		/// </summary>
		protected virtual void OnClickUnitButton()
        {
			if(onClickFormationSelectEvent == null)
			{
				return;
			}

			onClickFormationSelectEvent(info);
			DeckSelectView.Context context = new DeckSelectView.Context();
			context.data = this.info;
			context.onCloseEvent += this.OnDeckSelectClickReturnButton;
			SingletonComponent<ViewService>.Instance.AddView(context);
        }

		/// <summary>
		/// Destroys every child of the shared detail container and drops both panel references, so
		/// it closes whichever panel is open.
		/// </summary>
		private void destroyGetItemWindow()
		{
			foreach (Transform n in targetGameObject.transform) {
				Destroy(n.gameObject);
			}

			detailGetItemWindow = null;
			detailTargetWindow = null;
		}

		protected virtual void OnDeckSelectClickReturnButton()
		{
		}
	}
}
