/*
 * Builds the scrollable grid of LoreCards and keeps it sorted and filtered by the SortFilterButton
 * settings, which are stored as one integer in SaveDataService. Setup creates one LoreCard per
 * card in cardModelList, in the same order as cards. SetSortFilterCard then re-parents a filtered,
 * sorted subset into the pager and records it in filterCardModelList. On IsSP configurations,
 * blank vacancy objects pad the grid. Card clicks arrive in OnSelectCardButton, which moves the
 * highlight and raises onClickCardEvent.
 */
using System;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex {
	public class LoreCardListWindow : MonoBehaviour {
		[SerializeField]
		private GameObject cardContent;
		[SerializeField]
		private LoreCard cardPrefab;
		[SerializeField]
		private ScrollPager scrollPager;
		[SerializeField]
		private Text informationText;
		[SerializeField]
		private Text charaCountText;
		[SerializeField]
		private GameObject vacancyPrefab;
		[SerializeField]
		private SortFilterButton sortFilterButton;

		/// <summary>英傑情報一覧クラスリスト.</summary>
        private List<LoreCard> cardModelList;
		/// <summary>ソート、フィルター済みのカードリスト.</summary>
        private List<LoreCard> filterCardModelList;

		/// <summary>英傑情報一覧.</summary>
		private List<Card> cards;
		private int totalCardCount;
		/// <summary>選択カードのインデックス.</summary>
		private int selectIndex;

		private List<GameObject> vacancys = new List<GameObject>();

		/// <summary>OnClick時のイベント.</summary>
		public event Action<Card, int> onClickCardEvent;

		private void Awake() {
			// The saved value packs three settings in decimal digits: order in the ones digit,
			// condition in the tens and hundreds, filter from the thousands up. For example, 2031
			// decodes to order 1, condition 3, filter 2.
			int saveData = (int)SingletonComponent<SaveDataService>.Instance.GetValue ("SelectFilterSortLoreCard");

			var order = saveData % 10;
            var condition = saveData / 10 % 100;
            var filter = saveData / 1000;

			selectIndex = -1;

			// SetSortFilterCard is passed for both callbacks, so either kind of change re-sorts
			// the grid and saves the choice.
			this.sortFilterButton.SetupCard((SortCard.eConditionType)condition,(SortCard.eOrderType)order,(FilterCard.eFilterType)filter,SetSortFilterCard, SetSortFilterCard, SortFilterView.CardShowConditionType.Lore, SortFilterView.CardShowFilterType.All);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="cards">カード<see cref="List<Quavibex.Models.Card>"/>配列</param>
		public void Setup(List<Card> cards,int totalCardCount) {
			//英傑数を設定
			this.cards = cards;
			this.totalCardCount = totalCardCount;
			this.charaCountText.text = String.Format ("英傑 {0}/{1}", this.cards.Count.ToString (),this.totalCardCount.ToString ());
			// With no cards the sort buttons are disabled and no LoreCards are built, leaving both
			// card lists null; ResetCard and ChangeListPage check for that.
			if (this.cards.Count <= 0) {
				this.informationText.gameObject.SetActive (true);
				this.sortFilterButton.Button.interactable = false;
				this.sortFilterButton.OrderButton.interactable = false;
				return;	
			}
			this.informationText.gameObject.SetActive (false);
			selectIndex = -1;
			creatUI ();

			SetSortFilterCard();
		}

		private void creatUI(){
			// 一覧作成
			cardModelList = new List<LoreCard>();

			this.scrollPager.SetForcePageOne();

			// 子要素を削除
			DestroyObject();

			vacancys.Clear();

			// 英傑情報数だけ作成
			for (var i = 0; i < this.cards.Count; i++) {
				// 英傑情報作成
				LoreCard card = Instantiate(this.cardPrefab);
				scrollPager.SetChild(card.gameObject);

				// カード情報をセット
				card.Setup(this.cards[i]);
				// カードのインデックスをセット
				card.SetIndex(i);
				// OnClick時のイベントをセット
				card.onClickEvent += OnSelectCardButton;
				cardModelList.Add(card);
			}

			if (ConfigService.Instance.General.IsSP()) {
				// A page plus one extra row of blanks is the most SetVacancy can need, so this
				// pool is built once and reused.
				int vacancy = scrollPager.OnePageShowNum + scrollPager.Content.constraintCount;

				for (int i = 0; i < vacancy; ++i) {
					GameObject g = Instantiate (vacancyPrefab);
					vacancys.Add (g);
				}
			}

			SetVacancy ();
			filterCardModelList = cardModelList;
		}

		public void SetSortFilterCard(){
			List<Card> filterCards = FilterCard.GetFilterCard (this.cards, sortFilterButton.CardFilterType);
			var filtercardsList = SortCard.GetCardSortList (filterCards, sortFilterButton.CardConditionType, sortFilterButton.CardOrderType);

			this.scrollPager.SetForcePageOne();

			this.scrollPager.RemoveChildAll();

			filterCardModelList = new List<LoreCard>();

			// Each sorted card is mapped back to its LoreCard by cardId. This relies on
			// cardModelList[j] having been built from cards[j], and the first match for a cardId
			// is taken.
			for (var i = 0; i < filtercardsList.Count; ++i) {
				for (var j = 0; j < cards.Count; ++j) {
					if (filtercardsList [i].cardId == cards[j].cardId) {
						scrollPager.SetChild (cardModelList [j].gameObject);
						filterCardModelList.Add (cardModelList [j]);
						break;
					}
				}
			}

			SetVacancy ();

			// Packs the settings back into the format Awake decodes: order 1, condition 3, filter
			// 2 give 1 + 30 + 2000 = 2031. It is saved on every re-sort.
			int saveData = (int)sortFilterButton.CardOrderType + (int)sortFilterButton.CardConditionType*10 + (int)sortFilterButton.CardFilterType*1000;

			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortLoreCard", saveData);
			SingletonComponent<SaveDataService>.Instance.Save();
		}

		private void SetVacancy(){
			if (!ConfigService.Instance.General.IsSP()) {
				return;
			}
			int row = scrollPager.Content.constraintCount;
			int vacancy = scrollPager.OnePageShowNum + row;

			int nowChildNum = scrollPager.Content.transform.childCount;

			//もしカードが多い場合
			if (vacancy < nowChildNum) {
				// vacancy starts as a full page plus one row. With fewer children, the rest is
				// filled: 8 per page, 4 per row and 5 cards give 7 blanks. With more children,
				// only the last row is completed: 14 cards give (4 - 14 % 4) % 4 = 2, and an exact
				// multiple gives 0.
				vacancy = (row - nowChildNum % row) % row;
			} else {
				vacancy -= nowChildNum;
			}

			for (int i = 0; i < vacancy; ++i) {
				vacancys [i].SetActive(true);
				scrollPager.SetChild(vacancys [i]);
			}
			for (int i = vacancy; i < vacancys.Count; ++i) {
				vacancys [i].SetActive(false);
				// Unused blanks are hidden and moved under this window, out of the pager's child
				// count.
				vacancys [i].transform.SetParent (transform);
			}
		}

		/// <summary>
		/// 表示中の並び順のindexから英傑データを返却
		/// </summary>
		/// <returns>英傑データ.</returns>
		/// <param name="index">カードindex.</param>
		public Card GetCard(int index) {
			Card card = null;

			// index is a position in the displayed, filtered order; an index past the end gives
			// null.
			if (filterCardModelList.Count > index) {
				card = filterCardModelList [index].GetCardData ();
			}

			return card;
		}

		/// <summary>
		/// カードの非選択状態にする
		/// </summary>
		public void ResetCard() {
			if (this.filterCardModelList == null) {
				return;
			}

			foreach (LoreCard card in this.filterCardModelList) {
				card.SetUnselectCard();
			}
		}

		/// <summary>
		/// 表示ページを移動する
		/// </summary>
		/// <param name="cardId">移動の目標となるcardID.</param>
		public void ChangeListPage(long cardId) {
			//カードリストが作成されていない場合何もしない
			if (this.filterCardModelList == null) {
				return;
			}

			int indexCard = 0;

			for (var i = 0; i < this.filterCardModelList.Count; ++i) {
				var card = this.filterCardModelList [i].GetCardData ();
				//対象がいない場合は何もしない
				if (card == null) {
					continue;
				}

				if (card.cardId == cardId) {
					indexCard = i;
					break;
				}
			}

			// Pages are 1-based, so with 8 cards per page, index 9 lands on page 2. An unknown
			// cardId leaves index 0, so page 1 is shown.
			var page = indexCard / this.scrollPager.OnePageShowNum + 1;
			this.scrollPager.SetPage(page);
		}


		/// <summary>
		/// 選択しているカードの取得
		/// </summary>
		/// <returns>cardを返却</returns>
		public int GetSelectCardIndex() {
			return this.selectIndex;
		}
			
		/// <summary>
		/// 子要素のすべて削除
		/// </summary>
		private void DestroyObject() {
			this.scrollPager.AllChildDestroy();
		}

		/// <summary>
		/// カード選択時のボタンイベント
		/// </summary>
		/// <param name="card">カード<see cref="Card"/>情報.</param>
		/// <param name="index">カードindex.</param>
		/// <param name="isSelect">true：選択済み false：未選択</param>
		private void OnSelectCardButton(Card card, int index, bool isSelect) {
			// 選択済みならreturn
			if (isSelect) {
				return;
			}

			// index is the position in cardModelList, not in the filtered order; -1 means nothing
			// has been selected yet.
			if (this.selectIndex > -1) {
				//選択カードが来る前にモードが変更された場合
				if (this.cardModelList.Count > this.selectIndex) {
					// 前の選択カードを非表示
					this.cardModelList[this.selectIndex].SetUnselectCard();
				}
			}
			// 選択カードを表示
			this.cardModelList[index].SetSelectCard();
			// 選択カードのインデックスを保持
			this.selectIndex = index;

			// イベントに通知
			if(this.onClickCardEvent != null)
			{
				this.onClickCardEvent(card, index);
			}
		}
	}
}
