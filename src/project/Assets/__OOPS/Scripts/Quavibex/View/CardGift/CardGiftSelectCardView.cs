/*
 * Shows the player's cards so one can be picked to receive a gift, then opens the gift screen for
 * that card. On load it fetches all cards and then the campaign type over RPC, one after the
 * other, and builds one icon per card under a scroll pager. Sorting and filtering only re-parent
 * those existing icons in a new order; they do not create new ones. The sort order, condition and
 * filter are packed into one saved integer, which Initialized reads and each SetSortFilter call
 * writes. The selected card's sequence id survives list rebuilds, so the selection can be restored
 * after the gift screen closes.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Commands;
using Quavibex.Models;

namespace Quavibex
{
	public class CardGiftSelectCardView : ViewBase
	{	
		[SerializeField] private AllUnitInfoTabView allUnitInfoTabView;
		[SerializeField] private Button backButton;
		[SerializeField] private SortFilterButton sortFilterButton;
		[SerializeField] private Button okButton;
		[SerializeField] private Text cardCountText;
		[SerializeField] private GameObject cardIconPrefab;
		[SerializeField] private UICharacterUp uiCharacter;
		[SerializeField] private ScrollPager scrollPager;
		[SerializeField] private HomeButtonSub homeButton;
        [SerializeField] private CardGiftEventTrustBadge eventTrustBadge;

        [SerializeField] private GameObject vacancyPrefab;
        /// <summary>
        /// Blank filler slots, created only when IsSP() is true; SetSortFilter reuses them to pad
        /// the grid.
        /// </summary>
        List<GameObject> vacancys = new List<GameObject>();

        List<Card> m_allCardList;
		List<AllUnitCardIcon> m_cardIconList;
		AllUnitCardIcon m_selectIcon;
		Card m_selectCardInfo;
		/// <summary>
		/// Zero means nothing is selected; SetCardList only reselects when this is nonzero and
		/// matches a rebuilt card.
		/// </summary>
		long m_selectCardSeq = 0;
        /// <summary>
        /// Zero means no campaign; a nonzero value shows the trust badge and is passed on to the
        /// gift view.
        /// </summary>
        int m_campaignType = 0;

		public class Context : ViewContext
		{
		}

		/// <summary>
		/// The card fetch must finish before Initialized runs, because SetCardList iterates
		/// m_allCardList.
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{	
			openPage = 0;
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			yield return rpc.CallWait(CardBox.GetCardsAll( false ), response);
			OnRpcCardBoxGetCardsAll(response.result);

			yield return rpc.CallWait(CardGift.GetCampaign(), response);
            OnRpcGiftGetCampaign(response.result);
			
			Initialized();
		}

		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
			SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty, 0.0f);
		}

		void OnRpcCardBoxGetCardsAll(JsonObject result)
		{
			m_allCardList = new List<Card>();

			result.collection.ForEach((JsonObject dictionary) =>
				{
					var card = new Card((JsonDictionary)dictionary);
					m_allCardList.Add(card);
				});
			// Sorted here with the current button settings; SetSortFilter filters and sorts again.
			m_allCardList = SortCard.GetCardSortList(m_allCardList, sortFilterButton.CardConditionType, sortFilterButton.CardOrderType);
		}

        void OnRpcGiftGetCampaign(JsonObject result)
        {
            var dictionary = result.dictionary;
            if (dictionary != null)
            {
                // A missing key yields 0, which leaves the badge hidden.
                m_campaignType = (int)dictionary.GetValue("campaign_type", 0L);
            }
        }

        /// <summary>
        /// Page number saved when the gift view opens and restored by OnCloseSelectGiftView.
        /// </summary>
        int openPage;
		void Initialized()
		{
			var orderFilterType = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortCardGift");

			// Decodes the packed value; for example 2153 gives order 3, condition (215 % 100) = 15
			// and filter 2. This round-trips with the encoding in SetSortFilter while order stays
			// below 10 and condition below 100.
			int ordertype = orderFilterType % 10;
			int conditiontype = (orderFilterType / 10) % 100;
			int filterType = orderFilterType / 1000;

			// Called once per load from here, since each call adds another click subscription.
			SetButton();

			m_selectCardSeq = 0;
			sortFilterButton.SetupCard((SortCard.eConditionType)conditiontype, (SortCard.eOrderType)ordertype, (FilterCard.eFilterType)filterType,
				() => SetSortFilter(),
				() => SetSortFilter(),
				SortFilterView.CardShowConditionType.All,
				SortFilterView.CardShowFilterType.All);

			// OK stays disabled until SelectCard enables it.
			okButton.interactable = false;
			SetCardList();
			allUnitInfoTabView.gameObject.SetActive(false);
			uiCharacter.gameObject.SetActive(false);

            if (m_campaignType != 0)
            {
                eventTrustBadge.gameObject.SetActive(true);
                eventTrustBadge.Setup(m_campaignType);
            }
        }

		void SetCardList()
		{
			scrollPager.AllChildDestroy();
			vacancys.Clear();
			m_cardIconList = new List<AllUnitCardIcon>();
			bool isSelect = false;

			foreach (var card in m_allCardList)
			{
				var cardObject = GameObject.Instantiate(cardIconPrefab) as GameObject;
                scrollPager.SetChild(cardObject); 

				var icon = cardObject.GetComponent<AllUnitCardIcon>();
				icon.Setup(card);
				icon.SetEventClick(OnClickCardIcon);
				icon.SetLockDisable();

				m_cardIconList.Add(icon);

				// Restores the earlier selection after a refetch; the match is by sequence id
				// because the Card objects are new.
				if (m_selectCardSeq != 0 && m_selectCardSeq == card.cardSeqId)
				{
					SelectCard(icon);
					isSelect = true;
				}
			}

            if (ConfigService.Instance.General.IsSP()) {
                // Enough filler for one page plus constraintCount more slots.
                int addCnt = (scrollPager.OnePageShowNum + scrollPager.Content.constraintCount);
                for (int i = 0; i < addCnt; i++)
                {
                    var cardObject = GameObject.Instantiate(vacancyPrefab) as GameObject;
                    scrollPager.SetChild(cardObject);
                    vacancys.Add(cardObject);
                }
            }

            SetSortFilter ();

			// With no cards, the info panel and character stay hidden and OK stays disabled.
			if (m_selectCardSeq == 0 || !isSelect)
            {
                if( m_cardIconList.Count <= 0 )
                {
                    allUnitInfoTabView.gameObject.SetActive (false);
                    uiCharacter.gameObject.SetActive (false);
                    okButton.interactable = false;
                }
			}

			var status = SingletonComponent<UserService>.Instance.status;
			cardCountText.text = status.cardCount + "/" + status.maxCardCount;

			// The count turns red only when it exceeds the maximum, for example 101/100; an equal
			// count stays white.
			if (status.maxCardCount < status.cardCount)
			{
				cardCountText.color = Color.red;
			}
            else
            {
				cardCountText.color = Color.white;
			}
		}

		void SetButton()
		{
			okButton.OnClickAsObservable().Subscribe(_ => OnClickOkButton());
			backButton.OnClickAsObservable().Subscribe(_ => OnClickBackButton());
			homeButton.Setup();
			homeButton.onClickEvent += OnClickCloseButton;
		}

		void SetSortFilter()
		{
			var filterCards = FilterCard.GetFilterCard(m_allCardList, sortFilterButton.CardFilterType);
			filterCards = SortCard.GetCardSortList(filterCards, sortFilterButton.CardConditionType, sortFilterButton.CardOrderType);
			scrollPager.RemoveChildAll();

			// Re-adds only the icons whose card passed the filter, in sorted order, matched by
			// sequence id; filtered-out icons stay in m_cardIconList for the next call.
			for (var i = 0; i < filterCards.Count; i++)
			{
				for (var j = 0; j < m_cardIconList.Count; j++)
				{
					if (m_cardIconList[j].GetCardInfo().cardSeqId == filterCards[i].cardSeqId)
					{
						scrollPager.SetChild(m_cardIconList[j].gameObject);
						break;
					}
				}
			}

			if (ConfigService.Instance.General.IsSP())
			{
				// 空き枠の数
				int onePage = scrollPager.Content.constraintCount;
				int pageMax = scrollPager.OnePageShowNum + onePage;
				int childMax = scrollPager.Content.transform.childCount;
				if (pageMax < childMax)
				{
					// Example with constraintCount 5 and OnePageShowNum 20, so pageMax is 25: 32
					// children need (5 - 2) % 5 = 3 fillers to finish the last row, and 30
					// children need 0. With 12 children, the else branch adds 13 fillers.
					pageMax = (onePage - (childMax % onePage)) % onePage;
				}
				else
				{
					pageMax -= childMax;
				}
				// 配置済みのものと、非表示のものを直す
				for (int i = 0; i < pageMax; i++)
				{
					vacancys[i].SetActive(true);
					scrollPager.SetChild(vacancys[i]);
				}
				for (int i = pageMax; i < vacancys.Count; i++)
				{
					vacancys[i].SetActive(false);
					// Unused fillers are hidden and moved under this view, so they leave the grid
					// without being destroyed.
					vacancys[i].transform.parent = transform;
				}
			}
			scrollPager.SetForcePageOne();
			
			// Encoding: order + condition*10 + filter*1000, for example 3 + 150 + 2000 = 2153.
			var orderFilterType = (int)sortFilterButton.CardOrderType + (int)sortFilterButton.CardConditionType * 10 + (int)sortFilterButton.CardFilterType * 1000;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortCardGift", orderFilterType);

			// Saved on every sort or filter change, including the first build from SetCardList.
			SingletonComponent<SaveDataService>.Instance.Save();
		}

		void SelectCard(AllUnitCardIcon icon)
		{
			m_selectCardInfo = icon.GetCardInfo();
			m_selectCardSeq = icon.GetCardInfo().cardSeqId;

			if (m_selectIcon != null)
			{
				m_selectIcon.SetSelectFrameActive(false);
			}
			m_selectIcon = icon;
			m_selectIcon.SetSelectFrameActive(true);
			allUnitInfoTabView.Setup(icon.GetCardInfo());

			uiCharacter.gameObject.SetActive(true);
			uiCharacter.ShowCharacter(icon.GetCardInfo().cardId);
			var cardIcon = new CardHelper.CardIdInfo(icon.GetCardInfo().cardId);
			// Rarity is parsed from its string form; 5 and up plays "rare", 3 to 4 plays "normal",
			// and lower values stop any effect.
			int rarity = int.Parse(cardIcon.Rarity.ToString());
			if (rarity >= 5)
			{
				uiCharacter.PlayEffect("rare");
			}
			else if (rarity >= 3)
			{
				uiCharacter.PlayEffect("normal");
			}
			else
			{
				uiCharacter.StopEffect();
			}

			okButton.interactable = true;
			allUnitInfoTabView.gameObject.SetActive(true);
		}

		/// <summary>
		/// Handed to the gift view as its close callback: it refetches the cards, rebuilds the list
		/// (reselecting by m_selectCardSeq) and returns to the page that was open.
		/// </summary>
		void OnCloseSelectGiftView()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			rpc.Call(CardBox.GetCardsAll( false ), (JsonObject result) =>
				{
					OnRpcCardBoxGetCardsAll(result);
					SetCardList();
					scrollPager.SetPage(openPage);
				});
		}

		/// <summary>
		/// Same refetch and rebuild, but without restoring the page.
		/// </summary>
		public void OnUpdateByMailBox()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			rpc.Call(CardBox.GetCardsAll( false ), (JsonObject result) =>
			{
				OnRpcCardBoxGetCardsAll(result);
				SetCardList();
			});
		}

		void OnClickCardIcon(AllUnitCardIcon icon)
		{
			SelectCard(icon);
		}

		void OnClickCloseButton()
		{
			var context = new HomeView.Context();
			SingletonComponent<ViewService>.Instance.ChangeView( context );
		}

		void OnClickOkButton()
		{ 
			// m_selectCardInfo is set here because OK is only enabled after SelectCard. The voice
			// depends on trust level: below 50, 50 to 99, or 100 and up.
			if (m_selectCardInfo.trustLevel < 50) {
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_selectCardInfo.cardId, 10160001);
			} else if (m_selectCardInfo.trustLevel < 100) {
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice (m_selectCardInfo.cardId, 10160002);
			} else {
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice (m_selectCardInfo.cardId, 10160003);
			}

            var context = new CardGiftSelectGiftView.Context();
			// Looked up again by sequence id in the current list; FirstOrDefault gives null if the
			// card is no longer present.
			context.cardInfo = m_allCardList.FirstOrDefault((Card i) => i.cardSeqId == m_selectCardSeq);
			context.closeWindow = OnCloseSelectGiftView;
            context.campaignType = m_campaignType;
            SingletonComponent<ViewService>.Instance.AddView(context);

			// Recorded after the gift view is added, then used when it closes.
			openPage = scrollPager.GetPageNum();
		}

		void OnClickBackButton()
		{
			var context = new CollectionView.Context();
			SingletonComponent<ViewService>.Instance.ChangeView( context );
		}
	}
}
