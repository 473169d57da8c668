/*
 * Lists a card's lore stages as LoreButtons in a scroll pager and keeps one selected, with its
 * details shown in LoreInformationWindow. setup rebuilds the buttons and selects the stage with
 * the given questId, or the first. Stage button clicks move the selection. The unit button raises
 * onClickFormationSelectEvent and opens DeckSelectLoreView for the selected stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex {
	public class LoreStoryWindow : MonoBehaviour {
		private enum eDetailWindowType {
			NON,
			GET_ITEM,
			TARGET
		};

		[SerializeField]
		private LoreInformationWindow loreInformationWindow;
		[SerializeField]
		private Button unitButton;
		[SerializeField]
		private GameObject loreButtonParent;
		[SerializeField]
		private LoreButton loreButtonPrefab;
		[SerializeField]
		private ScrollQuestPager scrollPager;

		private List<LoreButton> loreButtonList;

		private List<Quavibex.Models.LoreStage> stages;

		private int selectIndex;

		public event Action<Quavibex.Models.LoreStage> onClickFormationSelectEvent;

		private void Awake () {
			this.selectIndex = 0;
			this.unitButton.OnClickAsObservable().Subscribe(_ => {
				this.OnClickUnitButton();
			});
		}

		/// <summary>
		/// ステージ一覧をセット
		/// </summary>
		/// <param name="stages">ステージ一覧.</param>
		/// <param name="questId">前回選択したクエストID.</param>
		public void setup(List<Quavibex.Models.LoreStage> stages, string questId = null) {
			this.stages = stages;
			SetStageButton (questId);
		}

		private void SetStageButton(string questId = null) {
			// Old buttons are destroyed and the pager is reset to page 1 before the new set is
			// added.
			DeleteButton ();
			// ページを1に
			scrollPager.SetForcePageOne();

			// 一覧作成
			this.loreButtonList = new List<LoreButton>();

			// ボタン数だけ作成
			for (var i = 0; i < this.stages.Count; ++i) {
				LoreButton paging = Instantiate (this.loreButtonPrefab);
				scrollPager.SetChild (paging.gameObject);

				paging.Setup (this.stages [i], i);
				// Clicks report an index that OnClickStageButton uses for both loreButtonList and
				// stages, which are built in the same order.
				paging.onClickEvent += this.OnClickStageButton;
				this.loreButtonList.Add (paging);
			}

			// Selection restarts at the first stage on every setup unless a questId is given.
			this.selectIndex = 0;
			if (questId != null) {
				//前回選択したクエストを設定
				var loreButton = this.loreButtonList.Find (i => i.GetStageData().questId == questId);
				loreButton.ChangeClickButton (true);
				selectIndex = loreButton.GetIndex();
			} else if (this.loreButtonList.Count > selectIndex) {
				//初めのボタンを設置
				this.loreButtonList [this.selectIndex].ChangeClickButton (true);
			}

			this.loreInformationWindow.setup (this.stages[this.selectIndex]);
		}

		/// <summary>
		/// 決定ボタン押下
		/// </summary>
		private void OnClickUnitButton() {
			//編成決定イベント通知
			if (this.onClickFormationSelectEvent != null) {
				// Listeners are notified before the deck selection view is added, and both get the
				// stage at selectIndex.
				this.onClickFormationSelectEvent(this.stages [this.selectIndex]);
			}

			DeckSelectLoreView.Context context = new DeckSelectLoreView.Context();
			context.data = stages[selectIndex];
			context.onCloseEvent += OnDeckSelectClickReturnButton;
			SingletonComponent<ViewService>.Instance.AddView(context, null);

		}

		/// <summary>
		/// 子要素のすべて削除
		/// </summary>
		private void DeleteButton() {
			this.scrollPager.AllChildDestroy();
		}

		/// <summary>
		/// 編成選択デッキ画面を閉じた時
		/// </summary>
		private void OnDeckSelectClickReturnButton() {

		}
			
		/// <summary>
		/// ステージボタン押下
		/// </summary>
		private void OnClickStageButton(int index, bool isSelect) {
			// 選択済みならreturn
			if (isSelect) {
				return;
			}

			// The old highlight is removed before the new one is set, and the information window
			// is then set up again for the new stage.
			if (this.selectIndex > -1 && this.loreButtonList.Count > this.selectIndex) {
				// 前の選択ボタンを非表示
				this.loreButtonList [this.selectIndex].ChangeClickButton (false);
			}

			this.loreButtonList [index].ChangeClickButton (true);
			// 選択ボタンのインデックスを保持
			this.selectIndex = index;

			//情報の更新
			this.loreInformationWindow.setup(this.stages [this.selectIndex]); 
		}
	}
}
