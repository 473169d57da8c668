/*
 * Shows the selected lore stage's title, description and recommended level. Two toggle buttons
 * open either a get-item window or a target window under targetGameObject. viewDetailWindowType
 * records which one, if any, is open. Opening one clears the other first, and pressing the open
 * one's button closes it. Rebinding a stage through setup or updateWindow also refreshes whichever
 * detail window is open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex {
	public class LoreInformationWindow : MonoBehaviour {
		private enum eDetailWindowType {
			NON,
			GET_ITEM,
			TARGET
		};

		private eDetailWindowType viewDetailWindowType;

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
		private GetItemWindow getItemWindowPrefab;
		[SerializeField]
		private TargetWindow targetWindowPrefab;

		[SerializeField]
		private GameObject targetGameObject;


		private Quavibex.Models.LoreStage info;

		private GetItemWindow detailGetItemWindow;
		private TargetWindow detailTargetWindow;

		private void Awake() {
			this.getItemButton.onClickEvent += OnClickGetItemButton;
			this.targetButton.onClickEvent += OnClickTargetButton;
		}

        public void setup(Quavibex.Models.LoreStage info) {
            this.info = info;
            setDetailWindow ();
        }

        public void updateWindow(Quavibex.Models.LoreStage info) {
            this.info = info;
            setDetailWindow ();
        }

        /// <summary>
        /// 詳細ウィンドウ設定
        /// </summary>
        private void setDetailWindow() {
            this.titleText.text = info.questName;

			this.detailText.text = info.description;

			// A targetLv of zero or below shows a fixed text instead of a number.
			this.properLevelText.text = info.targetLv > 0 ? info.targetLv.ToString() : "問わず";

			// 開かれているウィンドウ更新
			if(viewDetailWindowType == eDetailWindowType.TARGET)
			{
				// The open detail window is set up again in place with the new stage rather than
				// rebuilt.
				if(detailTargetWindow != null)
				{
                    detailTargetWindow.setup(info, TargetWindow.WindowType.Lore);
				}
			} else if(viewDetailWindowType == eDetailWindowType.GET_ITEM) {
				if (detailGetItemWindow != null) {
                    detailGetItemWindow.setup (info, GetItemWindow.WindowType.Lore);
				}
			}

		}

		private void OnClickGetItemButton() {
			// Pressing the button of the window already open closes it and returns the state to
			// NON.
			if (viewDetailWindowType == eDetailWindowType.GET_ITEM) {
				//閉じた時
				viewDetailWindowType = eDetailWindowType.NON;
				destroyGetItemWindow ();
				this.getItemButton.ChangeClickButton(false);
			} else {
				//目標性能が開かれていたら
				if (viewDetailWindowType == eDetailWindowType.TARGET) {
					// Switching away from the target window first clears every child of
					// targetGameObject, so only the new window remains.
					destroyGetItemWindow ();
				}

				//クエスト詳細作成
				detailGetItemWindow = Instantiate (getItemWindowPrefab);
				detailGetItemWindow.transform.SetParent (targetGameObject.transform, false);

                detailGetItemWindow.setup(info, GetItemWindow.WindowType.Lore);

				viewDetailWindowType = eDetailWindowType.GET_ITEM;

				this.getItemButton.ChangeClickButton (true);
				this.targetButton.ChangeClickButton (false);
			}
		}

		private void OnClickTargetButton() {
			if (viewDetailWindowType == eDetailWindowType.TARGET) {
				viewDetailWindowType = eDetailWindowType.NON;
				//閉じた時
				destroyGetItemWindow ();
				// Closing uses the same cleanup as the get-item window, since that cleanup removes
				// any child.
				this.targetButton.ChangeClickButton(false);
			} else {
				//入手アイテムが開かれていたら
				if (viewDetailWindowType == eDetailWindowType.GET_ITEM) {
					destroyGetItemWindow ();
				}

				//クエスト詳細作成
				detailTargetWindow = Instantiate (targetWindowPrefab);
				detailTargetWindow.transform.SetParent (targetGameObject.transform, false);

                detailTargetWindow.setup(info, TargetWindow.WindowType.Lore);

				viewDetailWindowType = eDetailWindowType.TARGET;

				this.getItemButton.ChangeClickButton (false);
				this.targetButton.ChangeClickButton (true);
			}
		}

		/// <summary>
		/// Destroys every child of targetGameObject and drops both references, so it closes either
		/// detail window.
		/// </summary>
		private void destroyGetItemWindow() {
			foreach (Transform child in targetGameObject.transform) {
				Destroy (child.gameObject);
			}

			detailGetItemWindow = null;
			detailTargetWindow = null;
		}

		private void OnDeckSelectClickReturnButton() {
		}
	}
}
