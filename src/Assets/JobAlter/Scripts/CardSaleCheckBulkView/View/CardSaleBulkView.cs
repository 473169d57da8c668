/*
 * Lets the player pick up to twenty cards from the whole collection for a bulk sale, then passes
 * the picks to a confirmation view. Every card gets a SynthesisCardFrame in the scroll pager.
 * Clicking a frame does three things: it adds the frame to m_selectCardFrameList, creates a
 * matching CardSaleFrame in the sale strip, and adds the card's price to the running total.
 * Clicking the card again, or clicking its sale frame, undoes all three. The sort and filter
 * choice is packed into one saved integer, restored in Initialized and rewritten on every re-sort.
 * After the confirmation view reports a finished sale, the cards are fetched again over RPC and
 * Setup rebuilds the screen.
 */
using System.Collections;
using UnityEngine;
using Quavibex.Models;
using UnityEngine.UI;
using System.Collections.Generic;
using Commands = Quavibex.Commands;
using UniRx;

namespace Quavibex
{
	public class CardSaleBulkView : ViewBase
	{
		[SerializeField]
		Text money;

		[SerializeField]
		GameObject	salecardListImage;

		[SerializeField]
		Button	okButton;

		[SerializeField]
		Button	closeButton;

		[SerializeField]
		SortFilterButton	sortFilterButton;

		[SerializeField]
		Text	cardCountText;

		[SerializeField]
		Text	priceText;

		[SerializeField]
		GameObject	selectMessage;

		[SerializeField]
		private GameObject cardPrefab;

		[SerializeField]
		private GameObject emptyCardIconPrefab;

		[SerializeField]
		private GameObject saleCardPrefab;

		[SerializeField]
		private GameObject saleFrameTooltipPrefab;

		[SerializeField]
		private ScrollPagerLwf scrollPager;

		[SerializeField]
		private SynthesisCardTooltip tooltipCardInfo;


		/// <summary>
		/// Layout limits. NeedEmptyCardNumInLine is the row width on SP; NeedEmptyCardNumInPage is
		/// both the row width elsewhere and the minimum number of cells shown.
		/// </summary>
		static class Constants
		{
			// 選択できるカードの枚数
			public const int MaxSelectCardNum = 20;

			// 横一列に並べた時に足りないカード数
			public const int NeedEmptyCardNumInLine = 4;

			// 一ページの時に足りないカード数
			public const int NeedEmptyCardNumInPage = 8;

			/// <summary>
			/// Anchored y of a sale frame that decides whether OnMouseOverSaleFrame lifts the
			/// tooltip by one row or by four.
			/// </summary>
			public const float CardSaleLinePosition = -190.0f;
		}
		/// <summary>
		/// Filled by the opener: cardAll becomes the working list, and closeWindowAllUnit gets that
		/// list back with the dirty flag when this view closes.
		/// </summary>
		public class Context : ViewContext
		{
			public List<Quavibex.Models.Card> cardAll;
			public System.Action<List<Quavibex.Models.Card>,bool> closeWindowAllUnit;
		};

		private List<Models.Card> m_allCardList;

		private List<SynthesisCardFrame> m_cardFrameList;
		private List<SynthesisCardFrame> m_selectCardFrameList;
		/// <summary>
		/// One sale strip frame per selected card; it is paired with its grid frame by cardSeqId,
		/// never by index.
		/// </summary>
		private List<CardSaleFrame> m_saleFrameList;

		private SynthesisCardFrame m_clickCardFrame;

		/// <summary>
		/// Reset to zero in Setup and otherwise changed only by the deltas passed to
		/// SetShowPriceNum.
		/// </summary>
		private long m_totalPriceNum;

		private FilterCard.eFilterType m_filterType;

		private SortCard.eConditionType m_sortConditionType;
		private SortCard.eOrderType m_sortOrderType;

		/// <summary>
		/// Set when a sale has completed, so the close callback can tell that the card box changed.
		/// </summary>
		private bool isDirty;

		/// <summary>
		/// Starts with an empty handler so invoking it needs no null check.
		/// </summary>
		private event System.Action<List<Models.Card>,bool> CloseEvent = (i,j) => { };


		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			var context = viewLoadEvent.GetContext<Context>();
			CloseEvent += context.closeWindowAllUnit;
			m_allCardList = context.cardAll;
			Initialized();
			yield break;
		}

		/// <summary>
		/// Replaces the working list with a new Card built from each entry of the RPC result
		/// collection.
		/// </summary>
		void OnRpcCardBoxGetCardsAll(JsonObject result)
		{
			m_allCardList = new List<Models.Card>();
			result.collection.ForEach(dictionary => {
				var cardInfo = new Models.Card((JsonDictionary)dictionary);
				m_allCardList.Add (cardInfo);
			});
		}

		private void Initialized()
		{
			var saveValue = SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortCardSale");
			// Decodes the value packed by SetSortFilter: the ones digit is the order, the next two
			// digits are the condition, and the thousands and above are the filter. For example,
			// 2031 gives order 1, condition 3 and filter 2.
			int orderType = (int)saveValue % 10;
			int conditionType = ((int)saveValue/10) % 100;
			int filterType = (int)saveValue / 1000;
            okButton.OnClickAsObservable().Subscribe(_  => OnClickOkButton());
			closeButton.OnClickAsObservable().Subscribe(_  => OnClickCloseButton());
			// SetSortFilter is passed as both callbacks, so any change on the button re-lays the
			// grid and saves the new choice.
			sortFilterButton.SetupCard((SortCard.eConditionType)conditionType, (SortCard.eOrderType)orderType, (FilterCard.eFilterType)filterType, SetSortFilter, SetSortFilter, SortFilterView.CardShowConditionType.All, SortFilterView.CardShowFilterType.All);
			Setup();
		}

		/// <summary>
		/// Rebuilds the screen from m_allCardList with an empty selection; it runs at load and
		/// again after each sale. Card frames must exist before SetSortFilter re-lays them.
		/// </summary>
		private void Setup()
		{
			m_selectCardFrameList = new List<SynthesisCardFrame>();
			m_saleFrameList = new List<CardSaleFrame>();
			money.text = SingletonComponent<UserService>.Instance.resource.money.ToString();
			m_totalPriceNum = 0;
			okButton.interactable = false;
			CreateCardList();
			m_clickCardFrame = null;
			okButton.interactable = false;
            selectMessage.SetActive(true);
			SetShowPriceNum(0);
			var status = SingletonComponent<UserService>.Instance.status;
			cardCountText.text = status.cardCount.ToString()+"/"+status.maxCardCount.ToString();
			// The count turns red only when the box holds more than its maximum: 105/100 is red,
			// while 100/100 stays white.
			if(status.maxCardCount < status.cardCount)
				cardCountText.color = Color.red;
			else
				cardCountText.color = Color.white;
			SetSortFilter();
		}
		/// <summary>
		/// Acts only while the selection is at the cap. Callers pass true after adding and false
		/// before removing, so every grid frame is grayed out on reaching twenty and restored on
		/// leaving it.
		/// </summary>
		private void SetActiveNoSelect(bool active)
		{
			if(m_selectCardFrameList.Count < Constants.MaxSelectCardNum)
				return;
			foreach(var cardFrame in m_cardFrameList)
				cardFrame.SetGrayOut(active);
		}

		/// <summary>
		/// Takes a delta, not a total. A zero total shows as -- instead of 0, which is why Setup
		/// passes 0 after clearing the sum.
		/// </summary>
		private void SetShowPriceNum(long num)
		{
			m_totalPriceNum += num;
			if(m_totalPriceNum != 0 )
				priceText.text = m_totalPriceNum.ToString();
			else
				priceText.text = "--";
		}

		/// <summary>
		/// Filters and sorts the full list, then re-adds the existing frames to the pager in sorted
		/// order, so each frame keeps its selection state. Frames whose card was filtered out are
		/// not put back.
		/// </summary>
		private void SetSortFilter()
		{
			var cardList = FilterCard.GetFilterCard(m_allCardList,sortFilterButton.CardFilterType);
			cardList = SortCard.GetCardSortList(cardList,sortFilterButton.CardConditionType,sortFilterButton.CardOrderType);
			m_cardFrameList.ForEach(card => scrollPager.RemoveChild(card.gameObject));
			scrollPager.AllChildDestroy();
			for(int i = 0; i < cardList.Count; i++)
			{
				for(int j = 0; j < m_cardFrameList.Count; j++)
				{
					if(m_cardFrameList[j].GetCardInfo().cardSeqId == cardList[i].cardSeqId)
					{
						scrollPager.SetChild(m_cardFrameList[j].gameObject);
						break;
					}
				}
			}

			int needEmptyCardNumInLine = (ConfigService.Instance.General.IsSP()) ? Constants.NeedEmptyCardNumInLine : Constants.NeedEmptyCardNumInPage;

			// Pads with empty icons. Fewer than 8 cards are always filled up to 8; otherwise the
			// last row is completed. For example, 13 cards get 3 empties at width 8 (13 % 8 = 5)
			// and 3 at width 4 (13 % 4 = 1), while 16 cards get none.
			var surplusNum = cardList.Count % needEmptyCardNumInLine;
			if(cardList.Count < Constants.NeedEmptyCardNumInPage)
			{
				for(int i = 0; i < Constants.NeedEmptyCardNumInPage - cardList.Count; i++)
				{
					
					var emptyCard = Instantiate(emptyCardIconPrefab) as GameObject;
					scrollPager.SetChild(emptyCard);
				}
			}
			else if(0 < surplusNum)
			{
				for(int i = 0; i < needEmptyCardNumInLine - surplusNum; i++)
				{
					
					var emptyCard = Instantiate(emptyCardIconPrefab) as GameObject;
					scrollPager.SetChild(emptyCard);
				}
			}
			scrollPager.SetForcePageOne();
			// Packs the choice for Initialized to decode. It round-trips only while order stays
			// below 10 and condition below 100; for example, order 1, condition 3 and filter 2
			// give 2031.
			var value = (int)sortFilterButton.CardOrderType + (int)sortFilterButton.CardConditionType * 10 + (int)sortFilterButton.CardFilterType * 1000;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortCardSale", value);
			SingletonComponent<SaveDataService>.Instance.Save();
		}

		/// <summary>
		/// Updates frames in place with refreshed card data, matched by cardSeqId; cards with no
		/// frame are skipped.
		/// </summary>
		public void SetChengeSelectCard(List<Models.Card> cardList)
		{
			for(int i = 0; i < cardList.Count; i++)
			{
				for(int j = 0; j < m_cardFrameList.Count; j++)
				{
					if(cardList[i].cardSeqId == m_cardFrameList[j].GetCardInfo().cardSeqId)
					{
						m_cardFrameList[j].ResetCard(cardList[i]);
						break;
					}
				}
			}
		}
		/// <summary>
		/// Runs only when the confirmation view's sale effect ends, not on cancel. It marks the
		/// view dirty at once, then reloads the box and rebuilds through Setup when the RPC
		/// answers.
		/// </summary>
		private void OnClosePopUpView()
		{
			isDirty = true;
			var rpcService = SingletonComponent<RpcService>.Instance;
			rpcService.Call(Commands.CardBox.GetCardsAll(false), (JsonObject result) => {
				OnRpcCardBoxGetCardsAll(result);
				// Sale strip objects are destroyed here because Setup only replaces the list that
				// referenced them.
				foreach(var cardFrame in m_saleFrameList)
				{
					Destroy(cardFrame.gameObject);
				}
				Setup();
			});
		}
		void OnClickOkButton()
		{
			// Passes on the sale strip's cards in the order they were picked, along with the
			// callback that refreshes this view.
			var context = new CardSaleCheckBulkView.Context();
			var SaleCardList = new List<Models.Card>();
			foreach(var Frame in m_saleFrameList)
				SaleCardList.Add(Frame.GetCardInfo());

			context.saleCardList = SaleCardList;
			context.closeWindow = OnClosePopUpView;
			SingletonComponent<ViewService>.Instance.AddView(context);
		}

		void OnClickCloseButton()
		{
			// Reports the possibly reloaded card list and whether any sale happened, then removes
			// this view.
			CloseEvent(m_allCardList,isDirty);
			RemoveSelf();
		}

		/// <summary>
		/// Creates one frame per card and routes its clicks to OnClickCard. m_saleFrameList must
		/// already exist, because it is scanned to re-mark selected frames.
		/// </summary>
		private void CreateCardList()
		{
			scrollPager.AllChildDestroy();
			m_cardFrameList = new List<SynthesisCardFrame>();
			foreach(var cardInfo in m_allCardList)
			{
				var cardObject = Instantiate(cardPrefab) as GameObject;
				scrollPager.SetChild(cardObject);
				var cardFrame = cardObject.GetComponent<SynthesisCardFrame>();
				cardFrame.Setup(cardInfo);
				cardFrame.SetEventClick(OnClickCard);
				m_cardFrameList.Add(cardFrame);
				foreach(var saleFrame in m_saleFrameList)
				{
					if(cardInfo.cardSeqId == saleFrame.GetCardInfo().cardSeqId)
					{
						cardFrame.SetSelectFrameActive(true);
						m_selectCardFrameList.Add(cardFrame);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Hover handlers for the tooltip are attached only when not on SP.
		/// </summary>
		private void CreateSaleCard(Models.Card card)
		{
			var cardObject = Instantiate(saleCardPrefab) as GameObject;
			cardObject.transform.SetParent(salecardListImage.transform, false);
			cardObject.transform.localScale = Vector3.one;
			var cardFrame = cardObject.GetComponent<CardSaleFrame>();
			cardFrame.Setup(card);
			cardFrame.SetEventClick(OnClickSaleFrame);
			if(!ConfigService.Instance.General.IsSP())
			{
				cardFrame.SetEventMouseOver(OnMouseOverSaleFrame);
				cardFrame.SetEventMouseOut(OnMouseOutSaleFrame);
			}
			m_saleFrameList.Add(cardFrame);
		}

		/// <summary>
		/// Toggles a card by cardSeqId. If the card is already selected, this undoes its selection,
		/// sale frame and price; otherwise it selects the card, unless twenty are already chosen.
		/// </summary>
		private void OnClickCard(SynthesisCardFrame frame)
		{
			foreach(var card in m_selectCardFrameList)
			{
				if(card.GetCardInfo().cardSeqId == frame.GetCardInfo().cardSeqId)
				{
					// Called before removal so a full selection un-grays the grid.
					SetActiveNoSelect(false);
					frame.SetSelectFrameActive(false);
					foreach(var saleFrame in m_saleFrameList)
					{
						if(saleFrame.GetCardInfo().cardSeqId == frame.GetCardInfo().cardSeqId)
						{
							Destroy(saleFrame.gameObject);
							m_saleFrameList.Remove(saleFrame);
							selectMessage.SetActive(true);
							break;
						}
					}
					// The list changes inside the foreach, but the return that follows stops the
					// loop from continuing over it.
					m_selectCardFrameList.Remove(card);
					m_clickCardFrame = null;
					if(m_selectCardFrameList.Count == 0)
						okButton.interactable = false;
					SetShowPriceNum(-frame.GetCardInfo().price);
					return;
				}
			}
			// At the cap, clicking an unselected card does nothing.
			if(Constants.MaxSelectCardNum <= m_selectCardFrameList.Count)
				return;

			m_clickCardFrame = frame;
			m_clickCardFrame.SetSelectFrameActive(true);
			m_selectCardFrameList.Add(m_clickCardFrame);
			CreateSaleCard(m_clickCardFrame.GetCardInfo());
			okButton.interactable = true;
			SetActiveNoSelect(true);
			SetShowPriceNum(frame.GetCardInfo().price);
			// The prompt hides when the twentieth card is picked and reappears whenever a sale
			// frame is removed.
			if(m_selectCardFrameList.Count == Constants.MaxSelectCardNum)
				selectMessage.SetActive(false);
		}

		/// <summary>
		/// Expects an AllUnitView in the scene; its SetAllUnitView runs when the detail view
		/// closes.
		/// </summary>
		public void OpenCharacterDetail(Models.Card card)
		{
			var allUnit = FindObjectOfType<AllUnitView>();
			var context = new AllUnitInfoView.Context {
				selectCard = card,
				cardAll = m_allCardList,
				subButtonEnable = false,
				closeType = AllUnitInfoView.CloseButtonType.Window,
				closeWindow = allUnit.SetAllUnitView,
				bgType = AllUnitInfoView.BackgroundType.Black,
			};

			SingletonComponent<ViewService>.Instance.AddView(context);
		}

		/// <summary>
		/// Same deselection as OnClickCard, started from the sale strip; it also hides the card
		/// tooltip.
		/// </summary>
		private void OnClickSaleFrame(Quavibex.Models.Card cardInfo)
		{
			foreach(var card in m_selectCardFrameList)
			{
				if(card.GetCardInfo().cardSeqId == cardInfo.cardSeqId)
				{
					SetActiveNoSelect(false);
					card.SetSelectFrameActive(false);
					foreach(var saleFrame in m_saleFrameList)
					{
						if(saleFrame.GetCardInfo().cardSeqId == cardInfo.cardSeqId)
						{
							Destroy(saleFrame.gameObject);
							m_saleFrameList.Remove(saleFrame);
							selectMessage.SetActive(true);
							break;
						}
					}
					m_selectCardFrameList.Remove(card);
					m_clickCardFrame = null;
					if(m_selectCardFrameList.Count == 0)
						okButton.interactable = false;
					SetShowPriceNum(-cardInfo.price);
					if(m_selectCardFrameList.Count == Constants.MaxSelectCardNum)
						selectMessage.SetActive(false);
					tooltipCardInfo.gameObject.SetActive(false);
					return;
				}
			}
		}

		/// <summary>
		/// Moves the tooltip above the hovered sale frame: one row pitch if the frame sits above
		/// -190, otherwise four. For example, a pitch of 110 and a frame at y -250 put the tooltip
		/// at y 190.
		/// </summary>
		private void OnMouseOverSaleFrame(Models.Card cardInfo , CardSaleFrame cardSale)
		{
			tooltipCardInfo.Setup(cardInfo);
			var layoutGroup = salecardListImage.GetComponent<GridLayoutGroup>();
			float cardSpacing = layoutGroup.cellSize.y + layoutGroup.spacing.y;
			var selectCardPosition =  cardSale.gameObject.GetComponent<RectTransform>();
			float addY;
			if(selectCardPosition.anchoredPosition.y > Constants.CardSaleLinePosition)
				addY = cardSpacing;
			else
				addY = cardSpacing * 4;

			var tooltipPosition =  tooltipCardInfo.GetComponent<RectTransform>();
			tooltipPosition.anchoredPosition = new Vector2(tooltipPosition.anchoredPosition.x,selectCardPosition.anchoredPosition.y + addY);
		}
		private void OnMouseOutSaleFrame()
		{
			tooltipCardInfo.gameObject.SetActive(false);
		}
	}
}
