/*
 * Drives the card enhancement screen, where up to six material cards are chosen from a sorted,
 * filtered list to feed one target card. Each pick or un-pick adds or removes a small frame below
 * the list and asks the server to simulate the resulting exp and money cost. Those results update
 * the gauge and decide whether OK is enabled. OK then chains a check view, an effect view and a
 * result view, and the card box is re-fetched before Setup rebuilds the screen. The close callback
 * receives the card lists and a dirty flag recording whether an enhancement happened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Quavibex.Commands;
using Quavibex.Models;
using Skill = Quavibex.Models.Skill;
using UniRx;
using LWF;

namespace Quavibex
{
	public class SynthesisView : ViewBase
	{
		/// <summary>
		/// MaxSelectCardNum caps the number of material frames that can be chosen.
		/// NeedEmptyCardNumInPage is the minimum number of cells the pager is padded up to.
		/// </summary>
		private static class Constants
		{
			// 強化素材に選択できるカードの最大数。
			public const int MaxSelectCardNum = 6;
			public const int NeedEmptyCardNumInLine = 4;
			// 強化素材選択画面の合成カードを4列2行で8枚並べる為の空白カード
			public const int NeedEmptyCardNumInPage = 8;
			/// <summary>
			/// Fixed tooltip x and the offset added to an icon's y when placing a skill tooltip.
			/// </summary>
			public const float DefaultToolTipX = 230;
			public const float SkillIconSizeY = 80;
		}
		[SerializeField] private GameObject salecardListImage;
		[SerializeField] private Button okButton;
		[SerializeField] private Button closeButton;
		[SerializeField] private SortFilterButton sortFilterButton;
		[SerializeField] private Text nameText;
		[SerializeField] private Text levelText;
		[SerializeField] private Text expText;
		[SerializeField] private Text moneyText;
		[SerializeField] private Text currentMoneyText;
		[SerializeField] private GameObject iconVery;
		[SerializeField] private SynthesisExpGauge expGauge;
		[SerializeField] private Text cardCountText;
		[SerializeField] private GameObject cardPrefab;
		[SerializeField] private GameObject emptyCardIconPrefab;
		[SerializeField] private GameObject saleCardPrefab;
		[SerializeField] private GameObject saleFrameTooltipPrefab;
		[SerializeField] private SynthesisSkillSetIcon skillSetIconPrefab;
		[SerializeField] private GameObject jobIconBase;
		[SerializeField] private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
		[SerializeField] private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
		[SerializeField] private JobBasisIcon jobBasisIconPrefab;
		[SerializeField] private ScrollPagerLwf cardScrollPager;
		[SerializeField] private ScrollPager skillScrollPager;
		[SerializeField] private GameObject blackImage;
		[SerializeField] private SynthesisSmallCard cardIcon;
		[SerializeField] private UILWFPlayer arrowLwf;
		[SerializeField] private SynthesisSkillActiveTooltip tooltipActiveSkill;
		[SerializeField] private SynthesisSkillPassiveTooltip tooltipPassiveSkill;
		[SerializeField] private SynthesisCardTooltip tooltipCardInfo;

		/// <summary>
		/// m_allCardList keeps every card, including the target. viewCardList is the same set
		/// without the target and is what the material list is built from.
		/// </summary>
		private List<Card> m_allCardList;
		private List<Card> viewCardList; // 表示するカード
		private Card m_cardInfo; // 強化するカード情報
		private List<SynthesisCardFrame> m_cardFrameList;// 強化素材に指定できるカードフレームのリスト
		private List<SynthesisCardFrame> m_selectCardFrameList;// 強化素材に選択しているカードのリスト
		private List<SynthesisSaleFrame> m_saleFrameList;
		/// <summary>
		/// Sequence id of the skill whose tooltip is pinned by a click; 0 means none.
		/// </summary>
		private long m_selectSkillSeq;
		private List<SynthesisSkillSetIcon> m_setIconList;
		private SynthesisCardFrame m_clickCardFrame;
		/// <summary>
		/// Exp gain and money cost from the last simulation; both are 0 while no material is
		/// chosen.
		/// </summary>
		private long		m_exp;
		private long		m_cost;
		private Synthesize  m_synthesize;
		private bool m_showUnitInfo;
		/// <summary>
		/// Set once an enhancement has completed; passed to CloseEvent so the caller knows the
		/// cards changed.
		/// </summary>
		private bool isDirty = false;

		/// <summary>
		/// Starts as an empty lambda so invoking it is harmless even if no callback was added.
		/// </summary>
		private event Action<List<Card>, Card, bool> CloseEvent = (i, j, k) => { };

		public new class Context : ViewContext
		{
			public Card cardInfo;
			public List<Card> cardAll;
			public System.Action<List<Card>, Card, bool> closeWindowInfo;
		}

		/// <summary>
		/// Stores the context's target card and card list and adds the caller's close callback,
		/// then builds the screen once.
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			Context context = viewLoadEvent.GetContext<Context>();

			// 引数のカード情報を保持
			m_cardInfo = context.cardInfo;
			m_allCardList = context.cardAll;
			CloseEvent += context.closeWindowInfo;

			// カードリストをセット
			viewCardList = new List<Card>(m_allCardList);

			// 選択したカードを先頭にしてcardFrameをつくるために一時的に削除
			viewCardList.Remove(m_cardInfo);

			// 初回起動
			Initialized();

			yield break;
		}

		// 模擬計算
		void Simulate()
		{
			// With no materials, the labels and gauge reset to the card's current values and OK is
			// disabled without a server call.
			if (0 >= m_saleFrameList.Count)
			{
				m_exp = 0;
				m_cost = 0;
				moneyText.text = "--";
				moneyText.color = Color.white;
				expText.text = m_cardInfo.exp.ToString() + "/" + m_cardInfo.nextExp.ToString();
				expGauge.SetSimulateExpInfo(0, m_cardInfo.nextExp - m_cardInfo.startExp);
				okButton.interactable = false;
				return;
			}

			// Sends the target's id and every chosen material's id; the reply is applied in
			// OnSimulate whenever it arrives.
			long[] cardSeqList = new Int64[m_saleFrameList.Count];
			for (int i = 0; i < m_saleFrameList.Count; ++i)
			{
				cardSeqList[i] = m_saleFrameList[i].GetCardInfo().cardSeqId;
			}

			RpcService service = SingletonComponent<RpcService>.Instance;
			service.Call(
				Synthesis.Simulate(m_cardInfo.cardSeqId, cardSeqList),
				(JsonObject result) =>
				{
					OnSimulate(result);
				}
			);
		}

		// 一覧カード取得。更新をかけた場合はこちらのリストに反映を行う。
		private void OnRpcCardBoxGetCardsAll(JsonObject result)
		{
			// Both lists are rebuilt from the server. The target is matched by sequence id and
			// replaced by the fresh object, so its level and exp reflect the enhancement.
			m_allCardList = new List<Card>();
			viewCardList = new List<Card>();

			JsonCollection collection = result.collection;
			collection.ForEach((JsonObject dictionary) => {
				Card card = new Card(dictionary);

				// 選んだユニットはviewCardListに加えない
				if (m_cardInfo.cardSeqId == card.cardSeqId)
				{
					m_cardInfo = card;
				}
				else
				{
					viewCardList.Add(card);
				}

				m_allCardList.Add(card);
			});
		}

		private void OnSimulate(JsonObject result)
		{
			JsonDictionary dictionary = result.dictionary;

			// Missing keys fall back to 0.
			m_exp = dictionary.GetValue("exp", 0L);
			m_cost = dictionary.GetValue("cost", 0L);
			moneyText.text = m_cost.ToString();
			// Adds the gain to the current exp. For example, startExp 100, exp 150, nextExp 300
			// and a gain of 80 show "230/300" and fill the gauge 130 of 200.
			expText.text = (m_exp + m_cardInfo.exp).ToString() + "/" + m_cardInfo.nextExp.ToString();
			expGauge.SetSimulateExpInfo(m_exp + m_cardInfo.exp - m_cardInfo.startExp, m_cardInfo.nextExp - m_cardInfo.startExp);

			// OK is enabled only when the cost does not exceed the player's money; otherwise the
			// cost turns red.
			if (m_cost <= SingletonComponent<UserService>.Instance.resource.money)
			{
				moneyText.color = Color.white;
				okButton.interactable = true;
			}
			else
			{
				moneyText.color = Color.red;
				okButton.interactable = false;
			}
		}

		// 初回起動
		private void Initialized()
		{
			// 保存されたフィルターをセットする。
			int value = (int)SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortCardSynthesis");
			// Unpacks the saved value written by SetSortFilter: the ones digit is the order, the
			// next two digits the condition, and the thousands the filter. For example, 3051 gives
			// order 1, condition 5 and filter 3.
			int order = value % 10;
			int condition = (value / 10) % 100;
			int filter = value / 1000;

			arrowLwf.Load();

			// Button subscriptions are made here, not in Setup, so repeated Setup calls after each
			// enhancement do not add duplicate handlers.
			okButton.OnClickAsObservable().Subscribe(_ => OnClickOkButton());
			closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
			// フィルターをセットする
			sortFilterButton.SetupCard(
				(SortCard.eConditionType)condition,
				(SortCard.eOrderType)order,
				(FilterCard.eFilterType)filter,
				() => SetSortFilter(),
				() => SetSortFilter(),
				SortFilterView.CardShowConditionType.All,
				SortFilterView.CardShowFilterType.All
			);

			// カード枠設定
			cardIcon.Setup(m_cardInfo);

			// 共通のセットアップを呼ぶ
			Setup();
		}

		/// <summary>
		/// Shared between the first load and the return from the result view. It resets the
		/// selection lists before building the card list, so every rebuild starts with no materials
		/// chosen.
		/// </summary>
		private void Setup()
		{
			currentMoneyText.text = SingletonComponent<UserService>.Instance.resource.money.ToString();
			m_selectCardFrameList = new List<SynthesisCardFrame>();
			m_saleFrameList = new List<SynthesisSaleFrame>();
			m_setIconList = new List<SynthesisSkillSetIcon>();
			// 黒背景は強化結果後帰ってきたときにtrueにされるので対応
			blackImage.SetActive(false);
			okButton.interactable = false;
			SetCardParameter();
			// Must run before SetSortFilter at the end, which rearranges the frames this creates.
			CreateCardList();
			CreateSkillBarList();
			SetJobIcon();
			moneyText.text = "--";
			m_selectSkillSeq = 0;
			expGauge.SetExpInfo(m_cardInfo.exp - m_cardInfo.startExp, m_cardInfo.nextExp - m_cardInfo.startExp);
			expGauge.SetSimulateExpInfo(0, m_cardInfo.nextExp - m_cardInfo.startExp);

			UserStatus info = SingletonComponent<UserService>.Instance.status;
			cardCountText.text = info.cardCount.ToString() + "/" + info.maxCardCount.ToString();
			// The count turns red only when the player holds more cards than the maximum.
			if (info.maxCardCount < info.cardCount)
			{
				cardCountText.color = Color.red;
			}
			else
			{
				cardCountText.color = Color.white;
			}

			tooltipActiveSkill.SetActive(false);
			tooltipPassiveSkill.SetActive(false);

			SetSortFilter();
		}

		// 素材カードの選択制限用
		void SetActiveNoSelect(bool active)
		{
			// Acts only when the selection is full. Called with true right after the sixth pick,
			// it greys out every frame. Called with false just before removing a pick from a full
			// selection, it restores them.
			if (m_selectCardFrameList.Count < Constants.MaxSelectCardNum)
			{
				return;
			}

			foreach (SynthesisCardFrame card in m_cardFrameList)
			{
				card.SetGrayOut(active);
			}
		}

		private void SetCardParameter()
		{
			nameText.text = m_cardInfo.cardName;

			// A card at max level shows the icon in place of the exp text.
			if (m_cardInfo.isLvMax)
			{
				iconVery.SetActive(true);
				expText.gameObject.SetActive(false);
				iconVery.SetActive(true);
			}
			else
			{
				expText.gameObject.SetActive(true);
				iconVery.SetActive(false);
			}

			levelText.text = m_cardInfo.level.ToString();
			expText.text = m_cardInfo.exp.ToString() + "/" + m_cardInfo.nextExp.ToString();
		}

		private void OnCloseCheckView(JsonObject result)
		{
			JsonDictionary dictionary = result.dictionary;
			// The server's enhancement result is kept so OnCloseEffectView can hand it to the
			// result view.
			m_synthesize = new Synthesize(dictionary);

			// ここでエフェクト表示
			SynthesisEffectView.Context context = new SynthesisEffectView.Context();
			context.cardInfo = m_synthesize.card;
			context.closeWindow = OnCloseEffectView;
			List<Card> selectList = new List<Card>();
			foreach(SynthesisSaleFrame frame in m_saleFrameList)
			{
				selectList.Add(frame.GetCardInfo());
			}
			context.saleCardList = selectList;
			SingletonComponent<ViewService>.Instance.AddView(context);
			// Covers the screen behind the effect; Setup hides it again after the result view
			// closes.
			blackImage.SetActive(true);
		}

		// エフェクト終了後に結果画面を表示する
		void OnCloseEffectView()
		{
			SynthesisResultView.Context resultContext = new SynthesisResultView.Context();
			resultContext.synthesize = m_synthesize;
			resultContext.baseCard = m_cardInfo;
			resultContext.closeWindow = OnCloseResultView;
			SingletonComponent<ViewService>.Instance.AddView(resultContext);
		}
		// カード強化一覧画面を削除してから生成、結果も反映
		void OnCloseResultView()
		{
			// Re-fetches all cards so the updated target and consumed materials are reflected. It
			// then destroys the material frames and rebuilds through Setup.
			isDirty = true;

			RpcService service = SingletonComponent<RpcService>.Instance;
			service.Call(
				CardBox.GetCardsAll(false),
				(JsonObject result) =>
				{
					OnRpcCardBoxGetCardsAll(result);
					foreach (SynthesisSaleFrame card in m_saleFrameList)
					{
						Destroy(card.gameObject);
					}
					Setup();
				}
			);
		}

		// フィルター、ソートの実行イベント
		private void SetSortFilter()
		{
			// Filters then sorts viewCardList with the button's current settings.
			List<Card> cardList = FilterCard.GetFilterCard(viewCardList, sortFilterButton.CardFilterType);
			cardList = SortCard.GetCardSortList(cardList, sortFilterButton.CardConditionType, sortFilterButton.CardOrderType);
			// ソートのため、一旦子をすべてteleportScrollから切り離す
			m_cardFrameList.ForEach ((SynthesisCardFrame card) => {
				cardScrollPager.RemoveChild (card.gameObject);
			});

			// すべて子オブジェクトを削除する。
			cardScrollPager.AllChildDestroy ();

			for (int i = 0; i < cardList.Count; ++i)
			{
				for (int j = 0; j != m_cardFrameList.Count; ++j)
				{
					if (m_cardFrameList[j].GetCardInfo().cardSeqId == cardList[i].cardSeqId)
					{
						cardScrollPager.SetChild (m_cardFrameList [j].gameObject);
						break;
					}
				}
			}
			// カード一覧の列数（SP版は4個、その他は8個）で割った余りが1以上なら
			// 1行全てが埋まっていないので1行耕地が足りない分の空白カードを追加する。
			int cardListNum = ConfigService.Instance.General.IsSP() ? 4 : 8;
			int cardListModulo = cardList.Count % cardListNum;
			// これがないと1列目の真ん中の列っぽいところにも空白カードが挿入される。
			if (cardList.Count < Constants.NeedEmptyCardNumInPage)
			{
				for (int i = 0; i < Constants.NeedEmptyCardNumInPage - cardList.Count; ++i)
				{
					GameObject card = Instantiate(emptyCardIconPrefab);
					cardScrollPager.SetChild (card);
				}
			} else if (0 < cardListModulo) {
				for (int i = 0; i < cardListNum - cardListModulo; ++i)
				{
					GameObject card = Instantiate(emptyCardIconPrefab);
					cardScrollPager.SetChild (card);
				}
			}
			// Jumps back to the first page after reordering.
			cardScrollPager.SetForcePageOne ();

			// フィルター内容を保存しておく
			int saveData = ((int)sortFilterButton.CardOrderType) + ((int)sortFilterButton.CardConditionType * 10) + ((int)sortFilterButton.CardFilterType * 1000);
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortCardSynthesis", saveData);
			SingletonComponent<SaveDataService>.Instance.Save();
		}

		/// <summary>
		/// Replaces the card data of every frame whose sequence id matches a given card; cards with
		/// no matching frame are ignored.
		/// </summary>
		public void SetChengeSelectCard(List<Card> cardList)
		{
			//選んだユニットの入れ替え
			for (int j = 0; j != cardList.Count; ++j)
			{
				for (int i = 0; i != m_cardFrameList.Count; ++i)
				{
					if (cardList[j].cardSeqId == m_cardFrameList [i].GetCardInfo ().cardSeqId)
					{
						m_cardFrameList [i].ResetCard (cardList [j]);
						break;
					}
				}
			}
		}

		private void SetJobIcon()
		{
			// Clears the previous icon so repeated Setup calls do not stack icons.
			foreach (Transform child in jobIconBase.transform)
			{
				Destroy(child.gameObject);
			}
			// Rank 1 shows the basis icon with a holy or dark count. Rank 2 shows a senior holy or
			// dark icon chosen by law or chaos. Any other rank shows nothing.
			switch (m_cardInfo.jobRank)
			{
			case 1:
				JobBasisIcon basisIcon = Instantiate(jobBasisIconPrefab);
				basisIcon.transform.SetParent(jobIconBase.transform);
				basisIcon.transform.localPosition = Vector3.zero;
				basisIcon.transform.localScale = Vector3.one;
				basisIcon.ChangeTexture(m_cardInfo.jobId.ToString());
				if (0 < m_cardInfo.law)
				{
					basisIcon.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
				}
				else if (0 < m_cardInfo.chaos)
				{
					basisIcon.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
				}
				break;
			case 2:
				if (0 < m_cardInfo.law)
				{
					JobSeniorHolyIcon holyIcon = Instantiate(jobSeniorHolyIconPrefab);
					holyIcon.transform.SetParent(jobIconBase.transform);
					holyIcon.transform.localPosition = Vector3.zero;
					holyIcon.transform.localScale = Vector3.one;
					holyIcon.ChangeTexture(m_cardInfo.jobId.ToString());
				}
				else if (0 < m_cardInfo.chaos)
				{
					JobSeniorDarkIcon darkIcon = Instantiate(jobSeniorDarkIconPrefab);
					darkIcon.transform.SetParent(jobIconBase.transform);
					darkIcon.transform.localPosition = Vector3.zero;
					darkIcon.transform.localScale = Vector3.one;
					darkIcon.ChangeTexture(m_cardInfo.jobId.ToString());
				}
				break;
			default:
				break;
			}
		}

		private void OnClickOkButton()
		{
			// Passes the simulated exp and cost and the chosen materials to the modal check view,
			// whose close callback continues in OnCloseCheckView.
			SynthesisCheckView.Context context = new SynthesisCheckView.Context();
			context.cardInfo = m_cardInfo;
			context.exp = m_exp;
			context.cost = m_cost;
			context.closeWindow = OnCloseCheckView;
			List<Card> selectList = new List<Card>();
			foreach(SynthesisSaleFrame frame in m_saleFrameList)
			{
				selectList.Add(frame.GetCardInfo());
			}
			context.saleCardList = selectList;
			SingletonComponent<ViewService>.Instance.AddModalView(context);
		}

		private void OnClickCloseButton()
		{
			// The close callback is skipped when the screen was left through the unit detail,
			// since that path opens the unit info view instead.
			if(!m_showUnitInfo) CloseEvent(m_allCardList, m_cardInfo, isDirty);
				
			RemoveSelf();
			if (m_showUnitInfo) {
				// ステータス画面へ
				AllUnitView allUnitView = GameObject.FindObjectOfType<AllUnitView>();
				AllUnitInfoView.Context context = new AllUnitInfoView.Context()
				{
					selectCard = m_cardInfo,
					cardAll = m_allCardList,
					subButtonEnable = true,
					closeWindow = allUnitView.SetAllUnitView,
					closeType = AllUnitInfoView.CloseButtonType.List,
					bgType = AllUnitInfoView.BackgroundType.Image,
					bgKey = "allunit",
				};
				SingletonComponent<ViewService>.Instance.AddView(context);
			}
		}

		// 合成素材のカード一覧
		void CreateCardList()
		{
			// Starts from an empty pager and a fresh frame list, one frame per card in
			// viewCardList, each routing clicks to OnClickCard.
			cardScrollPager.AllChildDestroy();
			m_cardFrameList = new List<SynthesisCardFrame>();

			foreach (Card card in viewCardList)
			{
				GameObject frameObject = Instantiate(cardPrefab);
				cardScrollPager.SetChild (frameObject);
				SynthesisCardFrame cardFrame = frameObject.GetComponent<SynthesisCardFrame>();
				cardFrame.Setup(card);
				cardFrame.SetEventClick(OnClickCard);
				m_cardFrameList.Add(cardFrame);

				foreach (SynthesisSaleFrame frame in m_saleFrameList)
				{
					if (card.cardSeqId == frame.GetCardInfo().cardSeqId)
					{
						// 選択中のカードは選択枠を表示する
						cardFrame.SetSelectFrameActive(true);
						m_selectCardFrameList.Add(cardFrame);
						break;
					}
				}
			}
		}
		// 合成素材下に現れる
		void CreateSaleCard(Card card)
		{
			GameObject saleFrameObject = Instantiate(saleCardPrefab);
			// Passing false keeps the prefab's local layout under the material list area.
			saleFrameObject.transform.SetParent(salecardListImage.transform, false);
			saleFrameObject.transform.localScale = new Vector2(1.2f, 1.2f);
			SynthesisSaleFrame saleFrame = saleFrameObject.GetComponent<SynthesisSaleFrame>();
			saleFrame.Setup(card);
			saleFrame.SetEventClick(OnClickSaleFrame);
			// Hover tooltips are wired only on non-SP builds.
			if (!ConfigService.Instance.General.IsSP())
			{
				saleFrame.SetEventMouseOver(OnMouseOverSaleFrame);
				saleFrame.SetEventMouseOut(OnMouseOutSaleFrame);
			}
			m_saleFrameList.Add(saleFrame);
		}

		// 左上のスキル一覧を作る。継承タイプ1のスキルは後ろに並べる
		void CreateSkillBarList()
		{
			// カード情報からスキルを取ってくる
			skillScrollPager.AllChildDestroy();
			// Skills with inheritance type 1 are held back and appended after all others, keeping
			// their relative order. A null skill list leaves the bar empty.
			if (null != m_cardInfo.skillList)
			{
				List<Skill> list = new List<Skill>();
				foreach (Skill skill in m_cardInfo.skillList)
				{
					if (1 == skill.inheritanceType)
					{
						list.Add(skill);
					}
					else
					{
						CreateSkill(skill);
					}
				}

				foreach (Skill skill in list)
				{
					CreateSkill(skill);
				}
			}
		}

		private void CreateSkill(Skill skill)
		{
			SynthesisSkillSetIcon setIcon = Instantiate(skillSetIconPrefab);
			skillScrollPager.SetChild (setIcon.gameObject);
			setIcon.Setup(skill);
			setIcon.MouseOverArea.SetSkillInfo(skill, setIcon);
			setIcon.MouseOverArea.SetEventMouseOver(OnMouceOverSkill);
			setIcon.MouseOverArea.SetEventMouseOut(OnMouceOutSkill);
			// A release status of 0 gets the extra release-status frame.
			if (0 == skill.releaseStatus)
			{
				setIcon.SetShowReleaseStatusFrame(skill);
			}

			// Registered so the skill hover and click handlers can find the icon by skill sequence
			// id.
			m_setIconList.Add(setIcon);
		}
		// 合成に使用するカードをクリック
		void OnClickCard(SynthesisCardFrame frame)
		{
			// 選択しているカードの場合selectCardFrame削除
			foreach (SynthesisCardFrame card in m_selectCardFrameList)
			{
				if (card.GetCardInfo().cardSeqId == frame.GetCardInfo().cardSeqId)
				{
					// 親カード選択制限を戻す
					SetActiveNoSelect(false);
					frame.SetSelectFrameActive(false);
					foreach (SynthesisSaleFrame saleFrame in m_saleFrameList)
					{
						if (saleFrame.GetCardInfo().cardSeqId == frame.GetCardInfo().cardSeqId)
						{
							Destroy(saleFrame.gameObject);
							// Removing from the list being iterated is followed at once by break,
							// so the loop does not continue.
							m_saleFrameList.Remove(saleFrame);
							break;
						}
					}
					m_selectCardFrameList.Remove(card);
					m_clickCardFrame = null;
					Simulate();
					return;
				}
			}
			// 合成素材選択数制限
			if (Constants.MaxSelectCardNum <= m_selectCardFrameList.Count)
			{
				return;
			}
			// クリックされたカードが入る
			m_clickCardFrame = frame;
			m_clickCardFrame.SetSelectFrameActive(true);
			m_selectCardFrameList.Add(m_clickCardFrame);
			CreateSaleCard(m_clickCardFrame.GetCardInfo());
			// 合成素材を6枚選択したら、選択できないようにする
			SetActiveNoSelect(true);
			Simulate();
		}
		// 合成ユニットをダブルクリックでステータス画面に飛ぶ
		// どの表示からでも可能
		public void OpenCharacterDetail(Card card)
		{
			// Makes the close button open the unit info view instead of invoking the close
			// callback.
			m_showUnitInfo = true;

			// Removes any unit info view already open before adding the new one.
			SingletonComponent<ViewService>.Instance.RemoveView(GameObject.FindObjectOfType<AllUnitInfoView>(), true);

			AllUnitView allUnitView = GameObject.FindObjectOfType<AllUnitView>();
			AllUnitInfoView.Context context = new AllUnitInfoView.Context();
			context.selectCard = card;
			context.cardAll = m_allCardList;
			context.subButtonEnable = false;
			// closeButtonTypeはWindowならUnitInfoを生成してからsetし直すという処理を挟まなくていい
			context.closeType = AllUnitInfoView.CloseButtonType.Window;
			context.closeWindow = allUnitView.SetAllUnitView;
			context.bgType = AllUnitInfoView.BackgroundType.Black;

			SingletonComponent<ViewService>.Instance.AddView(context);
		}
		// 素材に使うユニットのカード左上の削除を押したときの処理 クリックと同じ
		void OnClickSaleFrame(Card cardInfo)
		{
			// Same un-choose path as clicking a chosen card, reached from the small frame's remove
			// button, and it also hides the card tooltip.
			foreach (SynthesisCardFrame card in m_selectCardFrameList)
			{
				if (card.GetCardInfo().cardSeqId == cardInfo.cardSeqId)
				{
					// 親カード選択制限を戻す
					SetActiveNoSelect(false);

					card.SetSelectFrameActive(false);
					foreach (SynthesisSaleFrame frame in m_saleFrameList)
					{
						if (frame.GetCardInfo().cardSeqId == cardInfo.cardSeqId)
						{
							Destroy(frame.gameObject);
							m_saleFrameList.Remove(frame);
							tooltipCardInfo.gameObject.SetActive(false);
							break;
						}
					}
					m_selectCardFrameList.Remove(card);
					m_clickCardFrame = null;
					Simulate();
					return;
				}
			}
		}

		private void OnMouseOverSaleFrame(Card cardInfo)
		{
			tooltipCardInfo.Setup(cardInfo);
		}

		private void OnMouseOutSaleFrame()
		{
			tooltipCardInfo.gameObject.SetActive(false);
		}

		private void OnClickSkill(Skill skillInfo)
		{
			// With no pinned skill, the first click adopts the clicked skill and falls into the
			// toggle branch.
			if (m_selectSkillSeq == 0)
			{
				m_selectSkillSeq = skillInfo.skillSeqId;
			}

			// Clicking the pinned skill toggles its frame and shows or hides the tooltip of the
			// matching kind. A skill with neither an active nor a passive part toggles the frame
			// only.
			if (m_selectSkillSeq == skillInfo.skillSeqId)
			{
				//現在のスキルが直前に選ばれていたスキルと等しいなら、直前に選ばれたスキルを選択状態に
				foreach (SynthesisSkillSetIcon icon in m_setIconList)
				{
					if (m_selectSkillSeq == icon.GetSkillInfo().skillSeqId)
					{
						// クリックされていない状態
						// ツールチップを表示しているか切り替え
						icon.SwithSelectFrame();
						if (skillInfo.active != null)
						{
							if (icon.IsSelect)
							{
								tooltipActiveSkill.SetActive(true);
								tooltipActiveSkill.Setup(skillInfo);
							}
							else
							{
								tooltipActiveSkill.SetActive(false);
							}
							SetTooltipActivePosition(icon);
						}
						else if (skillInfo.passive != null)
						{
							if (icon.IsSelect)
							{
								tooltipPassiveSkill.SetActive(true);
								tooltipPassiveSkill.Setup(skillInfo);
							}
							else
							{
								tooltipPassiveSkill.SetActive(false);
							}
							SetTooltipPassivePosition(icon);
						}
						break;
					}
				}
			}
			else
			{
				//直前に選ばれたスキルを未選択状態にし、現在のスキルを選択状態にする
				foreach (SynthesisSkillSetIcon icon in m_setIconList)
				{
					if (m_selectSkillSeq == icon.GetSkillInfo().skillSeqId)
					{
						// Clicking a different skill forces the old icon back to normal before
						// selecting the new one and showing its tooltip.
						icon.SetNormalFrameForce();
						break;
					}
				}

				m_selectSkillSeq = skillInfo.skillSeqId;
				foreach (SynthesisSkillSetIcon icon in m_setIconList)
				{
					if (m_selectSkillSeq == icon.GetSkillInfo().skillSeqId)
					{
						// クリック状態に
						icon.SwithSelectFrame();
						if (skillInfo.active != null)
						{
							SetTooltipActiveSkill(skillInfo, icon);
						}
						else if (skillInfo.passive != null)
						{
							SetTooltipPassiveSkill(skillInfo, icon);
						}
						break;
					}
				}
			}
		}

		private void SetTooltipActiveSkill(Skill skillInfo, SynthesisSkillSetIcon icon)
		{
			SetTooltipActivePosition(icon);
			tooltipActiveSkill.SetActive(true);
			tooltipActiveSkill.Setup(skillInfo);
			tooltipPassiveSkill.SetActive(false);
		}

		private void SetTooltipPassiveSkill(Skill skillInfo, SynthesisSkillSetIcon icon)
		{
			SetTooltipPassivePosition(icon);
			tooltipPassiveSkill.SetActive(true);
			tooltipPassiveSkill.Setup(skillInfo);
			tooltipActiveSkill.SetActive(false);
		}

		private void SetTooltipActivePosition(SynthesisSkillSetIcon icon)
		{
			// X is fixed, and y is the icon's world-space y plus 80, assigned as a local position.
			tooltipActiveSkill.transform.localPosition = new Vector3(Constants.DefaultToolTipX, Constants.SkillIconSizeY + icon.transform.position.y);
		}

		private void SetTooltipPassivePosition(SynthesisSkillSetIcon icon)
		{
			tooltipPassiveSkill.transform.localPosition = new Vector3(Constants.DefaultToolTipX, Constants.SkillIconSizeY + icon.transform.position.y);
		}

		private void OnMouceOverSkill(Skill skillInfo)
		{
			// Hovering selects the icon's frame and shows the tooltip for the skill's kind, which
			// also hides the other kind's tooltip.
			foreach (SynthesisSkillSetIcon icon in m_setIconList)
			{
				if (skillInfo.skillSeqId == icon.GetSkillInfo().skillSeqId)
				{
					// 指しているととき
					if (skillInfo.active != null)
					{
						icon.SetSelectFrame();
						SetTooltipActiveSkill(skillInfo, icon);
						SetTooltipActivePosition(icon);
					}
					else if (skillInfo.passive != null)
					{
						icon.SetSelectFrame();
						SetTooltipPassiveSkill(skillInfo, icon);
						SetTooltipPassivePosition(icon);
					}
					break;
				}
			}
		}

		private void OnMouceOutSkill(SynthesisSkillSetIcon icon)
		{
			// ポインティングしていない時
			icon.SetNormalFrame();
			tooltipActiveSkill.SetActive(false);
			tooltipPassiveSkill.SetActive(false);
		}
	}
}
