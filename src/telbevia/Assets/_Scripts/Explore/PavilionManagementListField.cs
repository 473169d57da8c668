/*
 * Shows the player's cards as a paged grid and lets the sort/filter button reorder and hide them
 * without rebuilding the card objects. SetCard builds one PavilionManagementCard per viewCards
 * entry, so index k names the same card in both lists. SetSortFilterCard then re-attaches a
 * sorted, filtered subset to the ScrollPager and pads it with empty icons. The chosen sort and
 * filter are packed into one saved integer that Awake reads back; selectIndex, -1 for none, drives
 * click handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using System.Linq;

namespace Quavibex
{
	public class PavilionManagementListField : MonoBehaviour
	{
		[SerializeField]
		SortFilterButton sortFilterButton;
		[SerializeField]
		ScrollPager scrollPager;
		[SerializeField]
		PavilionManagementCard cardPrefab;
		[SerializeField]
		GameObject emptyCardIconPrefab;
		[SerializeField]
		private Text charaCountText;

		private static class Constants
		{
			public const int NeedEmptyCardNumInLine = 4;
			public const int NeedEmptyCardNumInPage = 8;
		}

		/// <summary>
		/// Cards to show, in the order the card objects were built; PavilionCards[k] displays
		/// viewCards[k].
		/// </summary>
		List<Card> viewCards;
		List<PavilionManagementCard> PavilionCards;

		/// <summary>
		/// Card objects currently attached to the pager after filtering; right after SetCard this
		/// is the same list instance as PavilionCards.
		/// </summary>
		List<PavilionManagementCard> filterPavilionCards;

		/// <summary>
		/// Index into PavilionCards and viewCards of the selected card, or -1 when nothing is
		/// selected.
		/// </summary>
		int selectIndex;

		public event Action<Card, Int32, bool> onClickCardEvent;

		void Awake()
		{
			// The saved value packs order + condition*10 + filter*1000, the same encoding
			// SetSortFilterCard writes; e.g. 2053 gives order 3, condition 5, filter 2. The round
			// trip holds only while order is below 10 and condition below 100.
			var stateValue = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortCardPavilion");
			var orderType = (stateValue % 10);
			var conditionType = ((stateValue / 10) % 100);
			var filterType = (stateValue / 1000);

			this.selectIndex = -1;

			// SetSortFilterCard is handed in as both callbacks, so any change on the button
			// refreshes the grid and saves the new settings.
			sortFilterButton.SetupCard((SortCard.eConditionType)conditionType, (SortCard.eOrderType)orderType, (FilterCard.eFilterType)filterType, SetSortFilterCard, SetSortFilterCard , SortFilterView.CardShowConditionType.All, SortFilterView.CardShowFilterType.All);
		}

		public void Setup(List<Card> allCards, List<Card> viewCards)
		{
			this.viewCards = viewCards;
			// SetCard must run first, because SetSortFilterCard looks up card objects in
			// PavilionCards by viewCards position.
			SetCard();
			SetSortFilterCard();
		}

		public void UpdateCard(List<Card> viewCards)
		{
			this.viewCards = viewCards;
			SetCard();
			SetSortFilterCard();
		}

		public void SetCard()
		{
			this.charaCountText.text = string.Format("{0}/{1}", this.viewCards.Count.ToString(), SingletonComponent<UserService>.Instance.status.maxCardCount.ToString());
			this.scrollPager.SetForcePageOne();

			DestroyCard();
			PavilionCards = new List<PavilionManagementCard>();
			for (int i = 0; i < this.viewCards.Count; i++)
			{
				var card = Instantiate(this.cardPrefab);
				this.scrollPager.SetChild(card.gameObject);
				card.Setup(this.viewCards[i]);
				// The stored index is the card's viewCards position, which OnCardClick receives,
				// not its place in the filtered order.
				card.SetIndex(i);
				card.onClickEvent += OnCardClick;
				this.PavilionCards.Add(card);
			}				
			filterPavilionCards = PavilionCards;
		}

		public void SetSortFilterCard()
		{
			charaCountText.text = string.Format("{0}/{1}", viewCards.Count.ToString(), SingletonComponent<UserService>.Instance.status.maxCardCount.ToString());
			var filterCard = FilterCard.GetFilterCard(viewCards, sortFilterButton.CardFilterType);
			filterCard = SortCard.GetCardSortList(filterCard, sortFilterButton.CardConditionType, sortFilterButton.CardOrderType);			
			// Detaching the current card objects before AllChildDestroy lets the loop below re-add
			// the same instances once the pager is cleared.
			filterPavilionCards.ForEach((card) =>
			{
				this.scrollPager.RemoveChild(card.gameObject);
			});
			this.scrollPager.AllChildDestroy();
			filterPavilionCards = new List<PavilionManagementCard>();

			// Each filtered card is matched back to its object by cardSeqId, so the pager receives
			// the objects in sorted order; filtered-out cards stay detached.
			for (int i = 0; i < filterCard.Count; i++)
			{
				for (int k = 0; k < viewCards.Count; k++)
				{
					if (viewCards[k].cardSeqId == filterCard[i].cardSeqId)
					{
						this.scrollPager.SetChild(PavilionCards[k].gameObject);
						filterPavilionCards.Add(PavilionCards[k]);
						break;
					}
				}
			}

			// The row width is 4 on SP and 8 otherwise. Fewer than eight cards are padded to
			// eight. Any other count is rounded up to a full row: 11 cards add 1 icon on SP (12)
			// and 5 elsewhere (16).
			int isSP = ConfigService.Instance.General.IsSP() ? 4 : 8;
			var paddingNum = filterCard.Count % isSP;

			if (filterCard.Count < Constants.NeedEmptyCardNumInPage)
			{
				int needNum = Constants.NeedEmptyCardNumInPage - filterCard.Count;
				for (int i = 0; i < needNum; i++)
				{
					var emptyCard = Instantiate(emptyCardIconPrefab);
					this.scrollPager.SetChild(emptyCard);
				}
			}
			else if (paddingNum > 0)
			{
				int needNum = isSP - paddingNum;
				for (int i = 0; i < needNum; i++)
				{
					var emptyCard = Instantiate(emptyCardIconPrefab);
					this.scrollPager.SetChild(emptyCard);
				}
			}
			
			this.scrollPager.SetForcePageOne();

			var value = (int)this.sortFilterButton.CardOrderType + (int)this.sortFilterButton.CardConditionType * 10 + (int)this.sortFilterButton.CardFilterType * 1000;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortCardPavilion", value);
			SingletonComponent<SaveDataService>.Instance.Save();
		}

		public void SetInactive(bool isInactive)
		{
			PavilionCards.ForEach((i) =>
			{
				i.SetInactive(isInactive);
			});
		}

		public Card getSelectCard()
		{
			Card reason = null;
			if(selectIndex > -1)
			{
				reason = viewCards[selectIndex];
			}
			return reason;
		}

		public int getSelectCardIndex()
		{
			return selectIndex;
		}

		/// <summary>
		/// selectIndex is stored even when it is out of range; in that case only the highlight is
		/// skipped.
		/// </summary>
		public void setSelectCard(int cardIndex)
		{
			selectIndex = cardIndex;
			if (PavilionCards.Count() > selectIndex)
			{
				PavilionCards[selectIndex].SetSelectCard();
			}
		}

		public void releaseSelectCard()
		{
			if(selectIndex > -1)
			{
				if (PavilionCards.Count() > selectIndex)
				{
					PavilionCards[selectIndex].SetUnselectCard();;
				}
				selectIndex = -1;
			}
		}

		public void changeStateSelectCard(bool isInactive)
		{
			if (selectIndex > -1)
			{
				if (PavilionCards.Count() > selectIndex)
				{
					PavilionCards[selectIndex].SetUnselectCard();
					PavilionCards[selectIndex].SetInactive(isInactive);
				}
				selectIndex = -1;
			}
		}

		public void changeStateSelectCard(bool isInactive, int selectCardIndex)
		{
			if (selectCardIndex > -1 && PavilionCards.Count() > selectCardIndex)
			{
				PavilionCards[selectCardIndex].SetInactive(isInactive);
			}
		}

		public void changeStateCard(bool isInactive, Card card)
		{
			if (card == null)
			{
				return;
			}
			// Matches by cardSeqId, so every card object with that id is changed.
			PavilionCards.ForEach((i) => 
			{
				if (i.CheckCardSeqIndex(card.cardSeqId))
				{
					i.SetInactive(isInactive);
				}
			});
		}

		public void recoveryCard(Card card)
		{
			if (card == null)
			{
				return;
			}
			PavilionCards.ForEach((i) => {
				if (i.CheckCardSeqIndex(card.cardSeqId))
				{
					i.UpdateCard(card);
				}
			});
		}

		public void updateCard(Card card)
		{
			if (card == null)
			{
				return;
			}

			PavilionCards.ForEach((i) => {
				if (i.CheckCardSeqIndex(card.cardSeqId))
				{
					i.UpdateCard(card);
				}
			});
		}

		private void DestroyCard()
		{
			this.scrollPager.AllChildDestroy();
			PavilionCards = null;
		}


		/// <summary>
		/// With nothing selected, the click is only forwarded and listeners decide whether to call
		/// setSelectCard. Otherwise, clicking the selected card deselects it and clicking another
		/// moves the highlight, and listeners are not told.
		/// </summary>
		void OnCardClick(Card card, Int32 index, bool isSelect)
		{
			if (this.selectIndex == -1)
			{
				this.onClickCardEvent?.Invoke(card, index, isSelect);
			}
			else
			{
				if (this.selectIndex == index)
				{
					PavilionCards[selectIndex].SetUnselectCard();
					selectIndex = -1;
				}
				else
				{
					PavilionCards[selectIndex].SetUnselectCard();
					PavilionCards[index].SetSelectCard();
					selectIndex = index;
				}
			}
		}
	}
}
