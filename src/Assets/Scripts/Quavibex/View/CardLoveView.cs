/*
 * Lists the player's cards as icons in a paged scroll view with sort and filter, shows info for
 * the selected icon and opens a CardLoveDetailView modal on confirm. Cards come from the view
 * context when returning from a scenario, and otherwise from a GetCardsAll call. The raw JSON list
 * drives icon creation and lookups, while a parallel Models.Card list drives filtering and
 * sorting. CreateCardIcon builds the icons, then SetSortFilter orders them, pads the grid with
 * blank cells when IsSP() holds, and saves the choice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace Quavibex
{
	public class CardLoveView : ViewBase
	{
		public class Context : ViewContext
		{
			public JsonObject card;
			public JsonObject partnerId;
			public JsonCollection cards;
		}

		[SerializeField] private Text possessionCount;

		[SerializeField] private ScrollPager scrollPager;
		[SerializeField] private CardLoveIcon cardIconPrefab;
		[SerializeField] private CardLoveIconInfo iconInfo;
		[SerializeField] private Button confirmButton;
		[SerializeField] private Button backButton;

		[SerializeField] private SortFilterButton sortFilterButton;
		[SerializeField] private GameObject vacancyPrefab;

		private JsonCollection cards;
		/// <summary>
		/// Models.Card wrappers of the same cards in the same order, rebuilt whenever cards is
		/// replaced and fed to FilterCard and SortCard.
		/// </summary>
		private List<Models.Card> m_allCardList;
		private List<CardLoveIcon> iconList = new List<CardLoveIcon>();
		private List<GameObject> vacancys = new List<GameObject>();
		private JsonCollection loveList;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			var context = viewLoadEvent.GetContext<Context>();
			// A non-null cards list means the caller already holds the data, as
			// EndCallbackForCardLove in CollectionTalkView passes it back after a scenario. In
			// that case the detail modal is reopened on top for the same card and partner, and no
			// server call is made.
			if (context.cards != null)
			{
				CardLoveDetailView.Context sendData = new CardLoveDetailView.Context();
				sendData.card = context.card;
				sendData.partnerId = context.partnerId;
				sendData.cards = context.cards;
				SingletonComponent<ViewService>.Instance.AddModalView(sendData);

				cards = context.cards;
				m_allCardList = new List<Models.Card>();
				cards.ForEach(delegate (JsonObject dictionary)
				{
					Models.Card card = new Models.Card((JsonDictionary) dictionary);
					m_allCardList.Add(card);
					return;
				});

				Initialize();
				SubscribeStream();

				SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty, 0f);
			}
			else
			{
				var rpc = SingletonComponent<RpcService>.Instance;
				var responce = rpc.ObtainResponse();
				yield return rpc.CallWait(Commands.CardBox.GetCardsAll(false), responce);
				// A primitive result means no collection came back, so the error is shown and the
				// view is left without icons or button subscriptions.
				if (responce.result.IsPrimitive)
				{
					SingletonComponent<ErrorService>.Instance.ShowError(-1, "英傑の取得に失敗しました。");
					yield break;
				}
				cards = responce.result.collection;

				m_allCardList = new List<Models.Card>();
				cards.ForEach(delegate (JsonObject dictionary)
				{
					Models.Card card = new Models.Card((JsonDictionary) dictionary);
					m_allCardList.Add(card);
					return;
				});

				Initialize();
				SubscribeStream();
			}
		}

		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
			SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty, 0f);
		}

		public void OnUpdateByMailBox()
		{
			StartCoroutine(_OnUpdateByMailBox());
		}
		/// <summary>
		/// Refetches all cards and rebuilds the icons. Unlike the load path it does not call
		/// SubscribeStream, so the button handlers from the first load stay the only ones.
		/// </summary>
		private IEnumerator _OnUpdateByMailBox()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var responce = rpc.ObtainResponse();
			yield return rpc.CallWait(Commands.CardBox.GetCardsAll(false), responce);
			if (responce.result.IsPrimitive)
			{
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "英傑の取得に失敗しました。");
				yield break;
			}
			cards = responce.result.collection;

			m_allCardList = new List<Models.Card>();
			cards.ForEach(delegate(JsonObject dictionary)
			{
				Models.Card card = new Models.Card((JsonDictionary) dictionary);
				m_allCardList.Add(card);
				return;
			});

			Initialize();
			yield break;
		}

		public void Initialize()
		{
			// The saved value packs three choices as order + condition*10 + filter*1000. For
			// example, 2031 decodes to order 1, condition (2031/10)%100 = 3 and filter 2.
			// SetSortFilter writes the same packing back.
			int saveDataFilterSort = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortCardLove");

			int orderType = saveDataFilterSort % 10;
			int conditionType = (saveDataFilterSort / 10) % 100;
			int filterType = saveDataFilterSort / 1000;

			// SetSortFilter is handed in for both callbacks, so any change to sort or filter
			// re-lays out the icons and saves the choice.
			sortFilterButton.SetupCard((SortCard.eConditionType)conditionType, (SortCard.eOrderType)orderType, (FilterCard.eFilterType)filterType
				, SetSortFilter, SetSortFilter
				, SortFilterView.CardShowConditionType.All
				, SortFilterView.CardShowFilterType.All);
			
			CreateCardIcon();
		}
		private void SubscribeStream()
		{
			// 決定
			confirmButton.OnClickAsObservable().Subscribe(_ =>
			{
				CardLoveDetailView.Context sendData = new CardLoveDetailView.Context();
				// Looks up the raw JSON whose card_seq_id matches the card shown in the info
				// panel; partnerId is not set on this path.
				sendData.card = cards.Find(card => iconInfo.Info.cardSeqId == (long)card["card_seq_id"]);
				sendData.cards = cards;
				SingletonComponent<ViewService>.Instance.AddModalView(sendData);
			});

			// 戻る
			backButton.OnClickAsObservable().Subscribe(_ =>
			{
				SingletonComponent<ViewService>.Instance.ChangeView(new CollectionView.Context());
			});
		}

		private void CreateCardIcon()
		{
			possessionCount.text = cards.Count + "/" + SingletonComponent<UserService>.Instance.status.maxCardCount;
			scrollPager.AllChildDestroy();
			iconList.Clear();
			vacancys.Clear();
			cards.ForEach(delegate (JsonObject card) 
			{
				var icon = GameObject.Instantiate(cardIconPrefab);
				scrollPager.SetChild(icon.gameObject);
				icon.transform.localPosition = Vector3.zero;
				icon.Initialize(card);
				iconList.Add(icon);
				icon.Button.OnClickAsObservable().Subscribe(_ =>
				{
					// Calls Release on every other icon before OnClick on this one, and OnClick's
					// result decides whether the info panel shows this card or is hidden.
					iconList.FindAll(iconOnClick => ((iconOnClick != icon))).ForEach(iconOnClick => iconOnClick.Release());
					if (icon.OnClick())
					{
						iconInfo.gameObject.SetActive(true);
						iconInfo.Setup(card);
					}
					else
					{
						iconInfo.gameObject.SetActive(false);
					}
				});
			});

			if (ConfigService.Instance.General.IsSP())
			{
				// Creates one page plus one extra row of blanks, which is the most SetSortFilter
				// ever asks for, so its indexing into vacancys stays in range.
				for (int i = 0; i < scrollPager.OnePageShowNum + scrollPager.Content.constraintCount; ++i)
				{
					GameObject vacancy = GameObject.Instantiate(vacancyPrefab);
					scrollPager.SetChild(vacancy);
					vacancys.Add(vacancy);
				}
			}

			SetSortFilter();
		}

		private void SetSortFilter()
		{
			var filterList = FilterCard.GetFilterCard(m_allCardList, sortFilterButton.CardFilterType);
			var sortList = SortCard.GetCardSortList(filterList, sortFilterButton.CardConditionType, sortFilterButton.CardOrderType);

			// Icons stay referenced in iconList. Only those whose cardSeqId appears in the sorted
			// list are placed back, in sorted order, so cards the filter drops vanish from the
			// pager.
			scrollPager.RemoveChildAll();
			for (int i = 0; i < sortList.Count; ++ i)
			{
				for (int j = 0; j < iconList.Count; ++ j)
				{
					if (iconList[j].Card.cardSeqId == sortList[i].cardSeqId)
					{
						scrollPager.SetChild(iconList[j].gameObject);
						break;
					}
				}
			}

			if (ConfigService.Instance.General.IsSP())
			{
				var row = scrollPager.Content.constraintCount; // 一列に表示できるカードの数
				var maxCount = scrollPager.OnePageShowNum + row; // 表示しようと思ってるカードの数
				var childCount = scrollPager.Content.transform.childCount; // 実際の子供の数
				// Take row 4 and OnePageShowNum 12, so maxCount is 16. With 5 children, 11 blanks
				// fill the page. With 18 children, (4 - 18%4)%4 = 2 blanks finish the last row.
				// With 20 children, no blanks are added.
				if (maxCount < childCount)
				{
					maxCount = (row - (childCount % row)) % row;
				}
				else
				{
					maxCount -= childCount;
				}

				for (int j = 0; j < maxCount; ++j)
				{
					vacancys[j].SetActive(true);
					scrollPager.SetChild(vacancys[j]);
				}

				// Unused blanks are hidden and moved under this view so they no longer count as
				// pager children.
				for (int j = maxCount; j < vacancys.Count; ++j)
				{
					vacancys[j].SetActive(false);
					vacancys[j].transform.SetParent(this.transform);
				}
			}

			scrollPager.SetForcePageOne();

			int sortFilter = ((int)sortFilterButton.CardOrderType) + (((int)sortFilterButton.CardConditionType) * 10) + (((int)sortFilterButton.CardFilterType) * 1000);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortCardLove", sortFilter);
			SingletonComponent<SaveDataService>.Instance.Save();
		}
	}
}
