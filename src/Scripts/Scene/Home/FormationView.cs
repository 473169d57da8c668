/*
 * Runs the deck formation screen. It fetches the player's cards and decks over RPC, builds a
 * scrollable card list beside six deck panels with 3D models, and lets the player place, swap,
 * move and remove cards by clicking. OnViewDidLoad restores the saved sort and filter choice, runs
 * Initialize (cards, then decks, then SetCard), and only then calls SubscribeStream, whose
 * per-frame handlers read DeckInfoList. Each edit is sent as an RPC, and its callback patches the
 * local card and deck lists and calls Reset to rebuild the list, the panels and the models. Click
 * and hover state lives in fields that all handlers share, with -1 or null meaning nothing is
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quavibex.Development;
using Quavibex.Models;

namespace Quavibex {

	public class FormationView : ViewBase {
		public class Context : ViewContext {
			/// <summary>
			/// When set, the back button calls this with the current deck list and removes this
			/// view. When it is null, the back button changes to the home view instead.
			/// </summary>
			public System.Action<List<Deck>> closeWindow;
		}

		private static class Constants {
			public const int DeckCardVerticalNum   = 2;
			public const int DeckCardHorizontalNum = 3;
			/// <summary>
			/// Once the shown deck holds this many cards, isMaxCapacity is true and empty panels
			/// show the full image instead of accepting a card.
			/// </summary>
			public const int MaxAssignNum = 5;
		}

		[SerializeField] private Text strategyName;
		[SerializeField] private StrategyAttributeIcon strategyIcon;
		[SerializeField] private Text deckLevelAvg;
		[SerializeField] private Text deckLevelSum;
		[SerializeField] private Button deckDetailButton;
		[SerializeField] private Button characterDetailButton;
		[SerializeField] private Button changeViewRotate;
		[SerializeField] private Button removeMemberButton;
		[SerializeField] private Button removeAllButton;
		[SerializeField] private Text cardBoxInfo;
		[SerializeField] private FormationCard cardPrefab;
		[SerializeField] private Image deckFullImage;
		[SerializeField] private FormationCharInfoPopup cardInfoPopUpDeck;
		[SerializeField] private FormationCharInfoPopup cardInfoPopUpList;
		[SerializeField] private Button backButton;
		[SerializeField] private ScrollPager cardScrollPager;
		[SerializeField] private GameObject expeditionTelop;
		[SerializeField] private SortFilterButton sortFilterButton;
		[SerializeField] private GameObject uvAnimatorPrefab;
		[SerializeField] private GameObject uvAnimatorContainerFront;
		[SerializeField] private GameObject uvAnimatorContainerBack;
		[SerializeField] private TroopIconManager troopIconManager;
		[SerializeField] private GameObject vacancyPrefab;

		/// <summary>
		/// These arrays are indexed in parallel by panel index in Update, so troopIcons and panels
		/// must be at least as long as charaPanelTrans. SetJobPanelTint indexes the six-entry slot
		/// patterns by panel index.
		/// </summary>
		[SerializeField] private Transform[] charaPanelTrans;
		[SerializeField] private Image[] troopIcons;
		[SerializeField] private Vector2 troopIconOffset;
		[SerializeField] private FormationDeckCard[] panels;

		[SerializeField] private DeckSelectButtonList deckSelectButtonList;
		[SerializeField] private Color selected3DColor;
		[SerializeField] private PageScrollRect deckScrollRect;
		[SerializeField] private Button deckPagerLeft;
		[SerializeField] private Button deckPagerRight;

		private Context context;
		// 現在表示中のデッキインデックス
		public static int showedDeckIndex = 0;
		/// <summary>
		/// Selection that survives a deck switch: the deck and slot of the last clicked panel.
		/// selectedCard stays null when that panel was empty, so selectedCardSlot (-1 for none) is
		/// the real test.
		/// </summary>
		private int selectedCardSlot = -1;
		private int selectedCardDeckIndex = -1;
		private Card selectedCard;
		// 立ち絵をリセットするためのフラグ
		private int isFront = 1;

		public Color Selected3DColor { get { return selected3DColor; } }

		private List<DeckButton> deckButtons = new List<DeckButton>();

		public static List<Deck> DeckInfoList = new List<Deck>();
		public static List<FormationCard> cards = new List<FormationCard>();

		private List<Card> m_cardDataList = new List<Card>();
		private List<GameObject> vacancys = new List<GameObject>();
		/// <summary>
		/// Maps a deck slot to the model spawned for it. Update and GetUVAnimator look models up by
		/// slot, not by panel index.
		/// </summary>
		private Dictionary<long, GameObject> unitList = new Dictionary<long, GameObject>();

		// マウスが乗り掛かっているカード
		private Card m_mouseOverCard;
		// マウスが乗り掛かっている部隊のカードのスロット
		private int m_mouseOverDeckCardSlot;
		// マウスがクリックしているカード
		private Card m_clickCard;
		// マウスがクリックしている部隊のカード
		private Card m_clickDeckCard;
		// マウスがクリックしている部隊のカードのスロット
		private int m_clickDeckCardSlot;

		/// <summary>
		/// setCard is the cardSeqId and clickSlot is the target slot of the last SetSlot,
		/// MoveBetweenDecks or UnsetSlot request. The RPC callbacks read them to patch local lists,
		/// and Reset sets both back to -1.
		/// </summary>
		private long setCard;
		private int clickSlot;
		/// <summary>
		/// The card list page recorded when a child view opens, so it can be restored after that
		/// view closes and the list is rebuilt.
		/// </summary>
		private int openPage;

		// 1列目に配置されているキャラクター
		private static readonly int[] JobSlotTypeFront = { 1, 1, 1, 0, 0, 0 };
		// 2列目に配置されているキャラクター
		private static readonly int[] JobSlotTypeBack  = { 0, 0, 0, 1, 1, 1 };
		// 全体に配置されているキャラクター
		private static readonly int[] JobSlotTypeAll   = { 1, 1, 1, 1, 1, 1 };

		/// <summary>
		/// True when the shown deck holds MaxAssignNum (5) or more cards.
		/// </summary>
		private bool isMaxCapacity        { get {
			return DeckInfoList == null ? false : Constants.MaxAssignNum <= DeckInfoList[showedDeckIndex].cards.Count;
		}}

		public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent ) {
			// セーブデータの読み込み
			int _sortFilterType = (int)Quavibex.SingletonComponent<SaveDataService>.Instance.GetValue("SelectFilterSortCardFormation");
			// The saved value packs three settings: order in the ones digit, condition in the tens
			// and hundreds, and filter from the thousands up. For example, 12034 gives order 4,
			// condition 1203 % 100 = 3 and filter 12, which matches the encoding in SetSortFilter.
			int _orderType      =  _sortFilterType % 10;
			int _contitionType  = (_sortFilterType / 10) % 100;
			int _filterType     = (_sortFilterType / 1000);
			openPage    = 0;
			context           = viewLoadEvent.GetContext<Context>();
			// These are static fields, so values left by an earlier instance are cleared before
			// loading.
			showedDeckIndex   = 0;
			DeckInfoList      = new List<Deck>();
			cards             = new List<FormationCard>();
			m_mouseOverDeckCardSlot = -1;
			m_clickDeckCardSlot     = -1;
			// ソートを無理矢理ここに残骸が残っていたので。
			sortFilterButton.SetupCard((SortCard.eConditionType)_contitionType, (SortCard.eOrderType)_orderType, (FilterCard.eFilterType)_filterType, SetSortFilter, SetSortFilter, SortFilterView.CardShowConditionType.All, SortFilterView.CardShowFilterType.All);
			// The subscriptions come after loading because their per-frame handlers index
			// DeckInfoList[showedDeckIndex] and DeckInfoList[0].
			yield return Initialize();
			SubscribeStream();
		}

		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent) {
			SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty, 0f);
		}

		private void Update() {
			// Each frame, every deck panel and troop icon is moved to the x and y of its character
			// anchor, with the icon shifted by troopIconOffset, so the UI follows the anchors.
			for ( int i = 0; i < charaPanelTrans.Length; i++ ) {
				Vector2 pos = new Vector2(charaPanelTrans[i].position.x, charaPanelTrans[i].position.y);
				(troopIcons[i].transform as RectTransform).anchoredPosition = pos + troopIconOffset;
				(panels[i].transform as RectTransform).anchoredPosition = pos;
			}
			// 更新された位置で立ち絵を描画するため
			foreach ( var index in unitList.Keys ) {
				if ( unitList[index] == null ) continue;
				// When isFront is 0 the anchor positions are reversed, so slot 0 takes the last
				// anchor. This is the same mapping Play3DModel uses when it spawns the model.
				var tmpPos = isFront == 1 ? charaPanelTrans.Select( j => j.position ).ToArray() : charaPanelTrans.Reverse().Select( j => j.position ).ToArray();
				unitList[index].transform.localPosition = tmpPos[index];
			}
		}

		// 戻るボタンから押してウィンドウが閉じられた
		private void OnCloseWindow(bool isDirty) {
			// A full reload from the server runs only when the child view reports a change.
			// ResetCard runs right away in both cases, before any reload ends.
			if (isDirty) {
				StartCoroutine(InnerOnCloseWindow());
			}
			ResetCard();
		}

		private IEnumerator InnerOnCloseWindow() {
			yield return this.Initialize();
			// Restores the page recorded when the child view was opened, because Initialize
			// rebuilds the list and SetSortFilter forces page one.
			cardScrollPager.SetPage(openPage);
		}

		// 図鑑などのウィンドウから押してウィンドウが閉じられた
		private void OnCloseWindowWithoutUpdateCard(List<Card> allCards, bool isDirty) {
			if (isDirty) {
				StartCoroutine(InnerOnCloseWindowWithoutUpdateCard(allCards));
			}
			ResetCard();
		}

		private IEnumerator InnerOnCloseWindowWithoutUpdateCard(List<Card> allCards) {
			// Takes the card list handed back by the child view instead of fetching cards again.
			// Decks are still fetched before the list is rebuilt.
			m_cardDataList = allCards;
			yield return UpdateDecks();
			SetCard();
			cardScrollPager.SetPage(openPage);
		}

		// 初期化
		private IEnumerator Initialize() {
			// The order matters: SetCard reads both m_cardDataList and DeckInfoList, so both
			// fetches must finish first.
			yield return UpdateCards();
			yield return UpdateDecks();
			SetCard();
		}

		// カード情報更新
		private IEnumerator UpdateCards() {
			var responce = SingletonComponent<RpcService>.Instance.ObtainResponse();
			yield return SingletonComponent<RpcService>.Instance.CallWait(Commands.CardBox.GetCardsAll(false), responce);
			// A primitive result counts as failure: an error is shown and the old card list is
			// kept.
			if (responce.result.IsPrimitive) {
				SingletonComponent<ErrorService>.Instance.ShowError(500, "英傑一覧の取得に失敗しました。");
				yield break;
			}

			// The list is cleared only after a successful response, and refilled with one Card per
			// returned dictionary.
			m_cardDataList.Clear();

			responce.result.collection.ForEach((dictionary) => {
				m_cardDataList.Add(new Card((JsonDictionary)dictionary));
			});
		}

		// デッキ情報更新
		private IEnumerator UpdateDecks() {
			var responce = SingletonComponent<RpcService>.Instance.ObtainResponse();
			yield return SingletonComponent<RpcService>.Instance.CallWait(Commands.Deck.GetAll(), responce);
			if (responce.result.IsPrimitive) {
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "部隊情報の取得に失敗しました。");
				yield break;
			}

			// Builds a fresh list in server order, so showedDeckIndex must still be in range of
			// the new list.
			DeckInfoList = new List<Deck>();
			responce.result.collection.ForEach((dictionary) => {
				DeckInfoList.Add(new Deck((JsonDictionary)dictionary));
			} );
			// 部隊名・属性
			strategyName.text = DeckInfoList[showedDeckIndex].strategyName;
			// Only the first character of strategyId is passed to pick the attribute icon.
			strategyIcon.ChangeTexture(DeckInfoList[showedDeckIndex].strategyId.Substring(0, 1));
		}

		// カード情報を設定する
		private void SetCard() {
			// Models are removed before they are played, because Play3DModel adds slots to
			// unitList with Dictionary.Add. CreateCardList rebuilds the list, SetDeckButton draws
			// the panels, and ResetCard clears the selection last.
			Remove3DModel();
			Play3DModel();
			CreateCardList();
			SetDeckButton();
			SetExpeditionState();
			ResetCard();
		}

		// ボタンの押下状態とかをリセットする
		private void ResetCard() {
			// Releases the clicked panel before its slot index is cleared, because after that the
			// panel can no longer be found.
			if (m_clickDeckCardSlot != -1) {
				panels[m_clickDeckCardSlot].Release();
			}
			m_clickCard = null;
			m_clickDeckCard = null;
			this.m_clickDeckCardSlot = -1;
			selectedCard = null;
			selectedCardDeckIndex = -1;
			selectedCardSlot = -1;

			cardInfoPopUpList.SetActive(false);
			cardInfoPopUpDeck.SetActive(false);
			ResetJobPanelTint();
		}

		// ストリーム宣言
		private void SubscribeStream() {
			backButton.OnClickAsObservable().Subscribe (_ => {
				OnClickBackButton();
			} );
			// The card count text is set only here, once per subscription, and Reset does not
			// refresh it.
			cardBoxInfo.text = SingletonComponent<UserService>.Instance.status.cardCount + "/" + SingletonComponent<UserService>.Instance.status.maxCardCount;
			deckDetailButton.OnClickAsObservable().Subscribe (_ => {
				OnClickDeckDetailButton();
			} );
			// Clicks are ignored while neither a list card nor a deck card is selected.
			characterDetailButton.OnClickAsObservable().Where(_ => {
				//クリックしていない場合は何もしない
				return m_clickCard != null || m_clickDeckCard != null;
			} ).Subscribe(_ => {
				OpenCharacterDetail(null);
			} );
			characterDetailButton.interactable = false;
			// Runs every frame, so the button's interactable state follows the selection without
			// explicit updates.
			characterDetailButton.UpdateAsObservable().Subscribe (_ => {
				characterDetailButton.interactable = m_clickCard != null || m_clickDeckCard != null;
			} );

			removeMemberButton.OnClickAsObservable().Subscribe (_ => {
				OnClickRemoveMenberButton();
			} );
			removeMemberButton.interactable = false;
			removeMemberButton.UpdateAsObservable().Subscribe (_ => {
				// The local named deckIndex holds the card count of the deck whose deckIndex
				// equals showedDeckIndex.
				int deckIndex    = DeckInfoList.Find(i => i.deckIndex == showedDeckIndex).cards.Count;
				// Deck 0 can never be emptied: with one card or fewer there, removal is disabled
				// even with a card selected.
				removeMemberButton.interactable = m_clickDeckCard != null && !( showedDeckIndex == 0 && deckIndex <= 1);

				// Counts provisional cards in deck 0. If every card but one is provisional and the
				// selected card is that one, removal is disabled. For example, with 3 cards of
				// which 2 are provisional, 3 == 2 + 1, so selecting the non-provisional card
				// disables the button, while selecting a provisional card leaves it enabled.
				int tmpNum = 0;
				foreach ( var tmpItem in DeckInfoList[0].cards ) {
					    if ( tmpItem.provisional ) tmpNum++;
				}
				if ( showedDeckIndex == 0 && ( DeckInfoList[0].cards.Count == tmpNum + 1 && m_clickDeckCard != null ) && !m_clickDeckCard.provisional ) {
					removeMemberButton.interactable = false;
				}
			} );

			removeAllButton.OnClickAsObservable().Subscribe (_ => {
				OnClickRemoveAllButton();
			} );
			removeAllButton.UpdateAsObservable().Subscribe (_ => {
				// Any card in the shown deck with location 7 disables remove-all.
				// SetExpeditionState uses the same test to show the telop.
				bool isSelectJapari = DeckInfoList[showedDeckIndex].cards.Find(card => card.location == 7) != null;
				// Deck 0 must keep one card, and any other deck needs at least one card to remove.
				bool isNotEnableRemove = ( showedDeckIndex == 0 && DeckInfoList[showedDeckIndex].cards.Count ==1 ) || ( showedDeckIndex != 0 && DeckInfoList[showedDeckIndex].cards.Count == 0 ) || isSelectJapari;
				// Remove-all is also disabled while any list card or deck panel is selected.
				removeAllButton.interactable = !isNotEnableRemove && m_clickCard == null && m_clickDeckCardSlot == -1 && m_clickDeckCard == null;
			} );

			changeViewRotate.OnClickAsObservable().Subscribe ( _ => {
				// Passes the current orientation, and OnClickDirectionButton flips it.
				OnClickDirectionButton( isFront == 1 );
			} );
			changeViewRotate.UpdateAsObservable().Subscribe( _ => {
				changeViewRotate.interactable = m_clickCard == null;
			} );

			deckPagerLeft.OnClickAsObservable().Subscribe( _ => {
				// The deck scroll pages form a three-step cycle over 0, -1 and -2. Left goes from
				// 0 to -2 and otherwise adds 1. Right goes from -2 to 0 and otherwise subtracts 1.
				// For example, from -1, left goes to 0 and right goes to -2.
				int page = deckScrollRect.GetPageIndex() == 0 ? -2 : deckScrollRect.GetPageIndex() + 1;
				this.deckScrollRect.OnClickTab( page );
			} );
			deckPagerRight.OnClickAsObservable().Subscribe( _ => {
				int page = deckScrollRect.GetPageIndex() == -2 ? 0 : deckScrollRect.GetPageIndex() - 1;
				deckScrollRect.OnClickTab( page );
			} );
		}

		//戻るボタン
		private void OnClickBackButton() {
			if (context.closeWindow == null) {
				SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context(), null);
			} else {
				context.closeWindow.Invoke(DeckInfoList);
				RemoveSelf();
			}
		}

		// 部隊情報詳細ボタン
		private void OnClickDeckDetailButton() {
			var ctx = new DeckDetailView.Context();
			ctx.deckIndex = showedDeckIndex;
			ctx.callback  = OnCloseWindow;
			SingletonComponent<ViewService>.Instance.AddView(ctx, null);
			// The page is recorded so InnerOnCloseWindow can restore it after the detail view
			// closes.
			openPage = cardScrollPager.GetPageNum();
		}

		// 立ち位置の指定
		private void OnClickDirectionButton( bool isFront ) {
			// Passing true, meaning the view is currently front, sets isFront to 0, and passing
			// false sets it to 1.
			this.isFront = isFront ? 0 : 1;
			// Rebuilds the panels with the new slot mapping and respawns the models at the
			// reversed positions.
			CreateDeckCardList(DeckInfoList[showedDeckIndex]);
			Remove3DModel();
			Play3DModel();
			long tmpID = 0;
			if ( m_clickCard != null ) {
				tmpID = m_clickCard.jobId;
			}
			// If both a list card and a deck card are selected, the deck card's job decides the
			// tint. A jobId of 0 means no tint is applied.
			if ( m_clickDeckCard != null) {
				tmpID = m_clickDeckCard.jobId;
			}
			if ( tmpID > 0 ) {
				SetJobPanelTint( tmpID );
			}
		}

		// デッキ変更
		public void OnUpdateByMailBox() {
			// Reruns the whole fetch-and-build sequence as a coroutine.
			StartCoroutine(Initialize());
		}

		// デッキに編成した後
		private void OnRpcSetSlot(JsonObject result) {
			// The server's reply is the updated deck, and troop icons are set from it immediately.
			// The local lists are patched from clickSlot, the target slot, and setCard, the card
			// being placed.
			Deck temp = new Deck(result.dictionary);

			temp.cards.ForEach(card => {
				troopIconManager.Setup(card.slot, isFront == 1, card.leader);
			} );
			deckFullImage.gameObject.SetActive(false);

			List<Card> deckList = DeckInfoList[showedDeckIndex].cards;
			Card tmpEquipCard = null;
			Card tmpChgCard = null;
			// tmpEquipCard is the card now in the target slot. tmpChgCard is the placed card if it
			// already sits in this deck.
			for ( int i = 0; i < deckList.Count; i++ ) {
				if ( deckList[i].slot == clickSlot ) tmpEquipCard = deckList[i];
				if ( deckList[i].cardSeqId == setCard) tmpChgCard = deckList[i];
			}

			// Both cards are in this deck, so their slots are swapped. For example, with A in slot
			// 1 and B in slot 4, placing B on slot 1 gives A slot 4 and B slot 1, and both are
			// mirrored into m_cardDataList.
			if ( tmpEquipCard != null && tmpChgCard != null) {
				// デッキ内入れ替え
				int tmpSlot_1 = (int)tmpEquipCard.slot;
				int tmpSlot_2 = (int)tmpChgCard.slot;
				tmpEquipCard.slot = tmpSlot_2;
				tmpChgCard.slot  = tmpSlot_1;
				for ( int i = 0; i < m_cardDataList.Count; i++ ) {
					if ( m_cardDataList[i].cardSeqId == tmpEquipCard.cardSeqId ) {
						m_cardDataList[i].slot    = tmpEquipCard.slot;
					} else if ( m_cardDataList[i].cardSeqId == tmpChgCard.cardSeqId ) {
						m_cardDataList[i].slot    = tmpChgCard.slot;
					}
				}
			} else {
				// Otherwise, any card occupying the target slot is taken out: its deck index
				// becomes -1, slot 0 and location 0, and it is dropped from the deck list.
				for ( int i = 0; i < m_cardDataList.Count; i++ ) {
					if ( tmpEquipCard != null && tmpEquipCard.cardSeqId == m_cardDataList[i].cardSeqId ) {
						// 他のデッキから強制削除
						m_cardDataList[i].deckIndex       = -1;
						m_cardDataList[i].slot            = 0;
						m_cardDataList[i].location        = 0;
						deckList.Remove( tmpEquipCard );
					}
					if ( m_cardDataList[i].cardSeqId == setCard) {
						// The placed card is already in this deck but the target slot was empty,
						// so only its slot changes.
						if ( tmpChgCard != null ) {
							// デッキ内にひとつだけ入れ替え
							m_cardDataList[i].slot        = clickSlot;
							for ( int j = 0; j < deckList.Count; j++ ) {
								if ( deckList[j].cardSeqId == setCard ) {
									deckList[j].slot      = clickSlot;
								}
							}
						} else {
							// キャラを入れる処理
							m_cardDataList[i].deckIndex  = showedDeckIndex;
							m_cardDataList[i].slot       = clickSlot;
							m_cardDataList[i].location   = 1;
							DeckInfoList[showedDeckIndex].cards.Add(m_cardDataList[i]);
						}
					}
				}
			}
			// The server's deck replaces the locally edited entry. The local edits therefore
			// survive only in m_cardDataList, which drives the card list.
			DeckInfoList[showedDeckIndex] = temp;
			Reset();
		}

		// デッキ内のカードを解除する
		private void OnUnsetSlot(JsonObject result) {
			// The response is not read: the card in clickSlot is removed locally, and its entry in
			// m_cardDataList is cleared to no deck, slot 0, no leader and location 0.
			List<Card> deckList = DeckInfoList[showedDeckIndex].cards;
			long releaseSeqId = 0;
			bool tmpIsLeader = false;
			for ( int i = 0; i < deckList.Count; i++ ) {
				if ( deckList[i].slot == clickSlot) {
					tmpIsLeader = deckList[i].leader;
					releaseSeqId = deckList[i].cardSeqId;
					// The loop breaks right after Remove, so the index shift from removal does no
					// harm.
					deckList.Remove(deckList[i]);
					break;
				}
			}
			for ( int i = 0; i < m_cardDataList.Count; i++ ) {
				if ( m_cardDataList[i].cardSeqId == releaseSeqId ) {
					m_cardDataList[i].deckIndex  = -1;
					m_cardDataList[i].slot       = 0;
					m_cardDataList[i].leader     = false;
					m_cardDataList[i].location   = 0;
					break;
				}
			}
			// 指揮官が外されたので指揮官を任命
			if ( tmpIsLeader ) {
				long tmpSlot = -1;
				for ( int i = 0; i < deckList.Count; i++ ) {
					if ( !deckList[i].provisional ) {
						if ( tmpSlot == -1 ) {
							tmpSlot = deckList[i].slot;
						} else {
							if ( deckList[i].slot < tmpSlot ) tmpSlot = deckList[i].slot;
						}
					}
				}
				long cardSeq = 0;
				for ( int i = 0; i < deckList.Count; i++ ) {
					if ( deckList[i].slot == tmpSlot ) {
						deckList[i].leader = true;
						cardSeq            = deckList[i].cardSeqId;
					}
				}
				for ( int i = 0; i < m_cardDataList.Count; i++ ) {
					if ( m_cardDataList[i].cardSeqId == cardSeq ) {
						m_cardDataList[i].leader = true;
					}
				}
			}
			Reset();
		}

		// 指揮官変更
		private void OnDeckChenge(JsonObject result) {
			// The shown deck is replaced by the server's copy. All cards are then fetched again
			// because many may have left the deck, and Reset waits for that second response.
			Deck temp = new Deck(result.dictionary);
			DeckInfoList[showedDeckIndex] = temp;

			var rpc = SingletonComponent<RpcService>.Instance;

			rpc.Call(Commands.CardBox.GetCardsAll(false), resultCard => {
				m_cardDataList = new List<Card>();
				resultCard.collection.ForEach((dictionary) => {
					m_cardDataList.Add(new Card((JsonDictionary)dictionary));
				} );
				Reset();
			});
		}

		// デッキ間移動
		private void OnMoveBetweenDecks(JsonObject result) {
			// The response carries every deck, since two decks change in a move, so the whole list
			// is rebuilt before icons are set and the cards are fetched again.
			DeckInfoList = new List<Deck>();
			result.collection.ForEach((dictionary) => {
				DeckInfoList.Add(new Deck((JsonDictionary)dictionary));
			});
			DeckInfoList[showedDeckIndex].cards.ForEach(card => {
				troopIconManager.Setup(card.slot, isFront == 1, card.leader);
			} );

			var rpc = SingletonComponent<RpcService>.Instance;
			rpc.Call(Commands.CardBox.GetCardsAll(false), resultCard => {
				m_cardDataList = new List<Card>();
				resultCard.collection.ForEach((dictionary) => {
					m_cardDataList.Add(new Card((JsonDictionary)dictionary));
				} );
				Reset();
			});
		}

		// 部隊にキャラが編成または削除された場合の更新処理
		private void Reset() {
			// ボタンの選択状態を解除
			cardInfoPopUpList.SetActive(false);
			cardInfoPopUpDeck.SetActive(false);
			m_mouseOverDeckCardSlot = -1;
			m_clickDeckCardSlot     = -1;
			m_mouseOverCard         = null;
			m_clickCard             = null;
			m_clickDeckCard         = null;

			// カード一覧と部隊カードを再生成
			var tmpPageNum = this.cardScrollPager.GetPageNum();
			CreateCardList();
			CreateDeckCardList(DeckInfoList[showedDeckIndex]);

			Remove3DModel();
			Play3DModel();
			cardScrollPager.SetPage(tmpPageNum);

			// validな部隊指定値
			selectedCard = null;
			selectedCardDeckIndex = -1;
			selectedCardSlot = -1;
			// Resets the request targets to their -1 sentinels.
			setCard = -1;
			clickSlot = -1;
		}

		// カードリスト生成
		private void CreateCardList() {
			// 既存のリストを削除
			cardScrollPager.AllChildDestroy();
			cards.Clear();
			vacancys.Clear();

			foreach (var card in m_cardDataList) {
				// インスタンス生成
				var ins = Instantiate(cardPrefab);
				cardScrollPager.SetChild(ins.gameObject);
				ins.Setup(card);
				// マウスオーバー・アウト・クリック時のアクションを設定
				ins.SetEventClick(OnClickCard);
				ins.SetEventMouseOver(OnMouseOverCard);
				ins.SetEventMouseOut(OnMouseOutCard);
				// スクロールビューに追加
				cards.Add(ins);
			}
			// SP版のみ処理
			if (ConfigService.Instance.General.IsSP()) {
				// The placeholder pool holds one page plus one row. For example, with 12 cards per
				// page and 4 columns, 16 vacancies are created.
				int tmpNum = this.cardScrollPager.OnePageShowNum + this.cardScrollPager.Content.constraintCount;
				for (int i = 0; i < tmpNum; i++) {
					var instance = Instantiate(this.vacancyPrefab);
					cardScrollPager.SetChild(instance);
					vacancys.Add(instance);
				}
			}

			// フィルター・ソート処理を実行
			SetSortFilter();
		}

		// 部隊に編成しているカードを生成
		private void CreateDeckCardList(Deck deckInfo) {
			// Updates the strategy name, redraws the panels, then shows the deck's level average
			// and total.
			strategyName.text = deckInfo.strategyName;
			// 編成中カード生成
			_CreateDeckCardList(deckInfo);

			// デッキ全体の平均レベルを計算
			int sumLevel = 0;
			for (int i = 0; i < deckInfo.cards.Count; ++i) {
				sumLevel += (int)deckInfo.cards[i].level;
			}
			// The average uses integer division, so levels 10 and 11 give 21 / 2 = 10. An empty
			// deck shows "--" instead of dividing by zero.
			deckLevelAvg.text = (deckInfo.cards.Count == 0) ? "--" : (sumLevel / deckInfo.cards.Count).ToString();
			deckLevelSum.text = (deckInfo.cards.Count == 0) ? "--" : sumLevel.ToString();
		}

		// 部隊に編成しているカード生成
		private void _CreateDeckCardList(Deck deckInfo) {
			for (int i = 0; i < panels.Length; i++) {
				FormationDeckCard tmpPanel = panels[i];
				// マウスオーバー・アウト・クリック時のアクションを設定
				tmpPanel.SetEventClick( OnClickDeckCard );
				tmpPanel.SetEventMouseOver( OnMouseOverDeckCard );
				tmpPanel.SetEventMouseOut( OnMouseOutDeckCard );
				// カードにスロットを設定
				tmpPanel.SetSlot( isFront == 1 ? i : ( panels.Length - 1 - i ) );
				// カードをセットアップ
				tmpPanel.Setup(deckInfo.cards.Find(j => j.slot == panels[i].GetSlot() ));
				// 非選択状態にする
				tmpPanel.Initialize();
			}
		}

		// デッキ切り替えボタンを設定
		private void SetDeckButton()
		{
			// 選択状態の部隊ボタンをリスト化しておく
			deckSelectButtonList.Setup( DeckInfoList, OnClickDeckSelectButton );
			deckButtons = deckSelectButtonList.DeckButtons.ToList();
			// 表示中の部隊ボタンを設定
			deckButtons [showedDeckIndex].Select ();

			// デッキ情報を描画
			CreateDeckCardList (DeckInfoList [showedDeckIndex]);
		}

		// カード単体を取得する
		private FormationCard GetCardClass(long cardSeqId) {
			// Linear search by cardSeqId over the created list cards. It returns null when no card
			// matches.
			FormationCard tmpCard = null;
			if ( cards != null ) {
				foreach ( var card in cards ) {
					if ( card.Info != null && card.Info.cardSeqId == cardSeqId ) {
						tmpCard = card;
						break;
					}
				}
			}
			return tmpCard;
		}

		// デッキパネル単体を取得する
		private FormationDeckCard GetDeckCardClass( int slot ) {
			// Matches by logical slot rather than panel index, so it finds the right panel in
			// either orientation. It returns null when no panel has that slot.
			FormationDeckCard tmpCard = null;
			for ( int i = 0; i < panels.Length; i++ ) {
				if ( panels[i].GetSlot() == slot ) {
					tmpCard = panels[i];
					break;
				}
			}
			return tmpCard;
		}

		// カードの位置を取得する
		private long GetCardslot( long deckIndex, long cardSeqId ) {
			// Returns 0 when the card is not found, which cannot be told apart from slot 0.
			long tmpSlot = 0;
			List<Card> tmpCardList = DeckInfoList[(int)deckIndex].cards;
			foreach ( var tmpItem in tmpCardList ) {
				if ( tmpItem.cardSeqId == cardSeqId ) {
					tmpSlot = tmpItem.slot;
					break;
				}
			}
			return tmpSlot;
		}

		//フィルタリング表示処理
		private void SetSortFilter() {
			// Filters and then sorts the card data, then reattaches the matching FormationCard
			// objects in that order. Cards filtered out stay detached from the pager.
			List<Card> filterList = FilterCard.GetFilterCard(m_cardDataList,sortFilterButton.CardFilterType);
			filterList            = SortCard.GetCardSortList(filterList,sortFilterButton.CardConditionType,sortFilterButton.CardOrderType);

			// ScrollPagerのリストから全部消す
			cardScrollPager.RemoveChildAll();
			for (int i = 0; i < filterList.Count; i++) {
				for (int j = 0; j < cards.Count; ++j) {
					if (cards[j].Info.cardSeqId != filterList[i].cardSeqId) {
						continue;
					}
					cardScrollPager.SetChild(cards[j].gameObject);
					break;
				}
			}

			// SP版のみ処理
			if (ConfigService.Instance.General.IsSP()) {
				// 常時VacancyがCardコントローラと並んで列になるためのdummy処理
				int tmpUnit = this.cardScrollPager.Content.constraintCount;
				int tmpNum = this.cardScrollPager.OnePageShowNum + this.cardScrollPager.Content.constraintCount;
				int tmpCount = filterList.Count;
				if ( tmpNum < tmpCount ) {
					tmpNum = 0 + ( (tmpUnit - tmpCount % tmpUnit) % tmpUnit );
				} else {
					tmpNum -= tmpCount;
				}
				for ( int i = 0; i < tmpNum; i++ ) {
					vacancys[i].SetActive( true );
					this.cardScrollPager.SetChild( vacancys[i] );
				}
				// Unused placeholders are hidden and parented back under the view so the pager
				// does not show them.
				for ( int i = tmpNum; i < vacancys.Count; i++ ) {
					vacancys[i].SetActive( false );
					vacancys[i].transform.SetParent( transform );
				}
			}
			this.cardScrollPager.SetForcePageOne();
			// ソートフィルターの記録(移動時とかに配置したほうが懸命)
			int nextNo = (int)sortFilterButton.CardOrderType + (int)sortFilterButton.CardConditionType * 10 + (int)sortFilterButton.CardFilterType * 1000;
			SingletonComponent<SaveDataService>.Instance.SetValue("SelectFilterSortCardFormation", nextNo);
			SingletonComponent<SaveDataService>.Instance.Save();
		}

		// カードをクリックした
		private void OnClickCard(Card cardInfo) {
			ResetJobPanelTint();

			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
			//クリック時上書きしてしまうためここで情報削除
			selectedCard            = null;
			selectedCardDeckIndex   = -1;
			selectedCardSlot      = -1;
			// 指揮官指定をしてくださいポップアップを消す
			// ただし、クリックしているキャラがいない場合に限る
			if ( showedDeckIndex == 0 && cardInfo.provisional && m_clickCard == null ) {
				for ( int i = 0; i < panels.Length; i ++ ) {
					FormationDeckCard tmpPanel = panels[i];
					if ( tmpPanel.GetCardInfo() !=  null && tmpPanel.GetCardInfo().leader ) {
						tmpPanel.SetActiveFullImage( true );
					}
				}
			} else {
				for ( int i = 0; i < panels.Length; i++ ) {
					panels[i].SetActiveFullImage( false );
				}
			}

			//部隊カードクリック時
			if ( m_clickDeckCardSlot != -1 ) {
				var rpc = SingletonComponent<RpcService>.Instance;
				// クリックしたカードが部隊にあった場合
				if ( cardInfo.deckIndex != -1 ) {
					Debug.Log("hoge");
					// スロットの入れ替え
					clickSlot = m_clickDeckCardSlot;
					rpc.Call(Commands.Deck.MoveBetweenDecks((int)cardInfo.deckIndex, (int)cardInfo.slot, showedDeckIndex, m_clickDeckCardSlot), delegate (JsonObject result) {
						OnMoveBetweenDecks(result);
					});
				} else {
					Debug.Log("piyo");
					// 部隊に配属
					setCard = cardInfo.cardSeqId;
					clickSlot = m_clickDeckCardSlot;
					rpc.Call(Commands.Deck.SetSlot(showedDeckIndex, m_clickDeckCardSlot, cardInfo.cardSeqId), delegate (JsonObject result) {
						OnRpcSetSlot(result);
					});
				}
				return;
			}

			// クリックしているカードが概要カードクリック時のカードと同一の場合
			if ( m_clickCard != null && m_clickCard.cardSeqId == cardInfo.cardSeqId ) {
				m_clickCard = null;
				// On deselect, the full images shown on empty panels at selection time are hidden
				// again.
				if ( isMaxCapacity ) {
					for ( int i = 0; i < panels.Length; i++ ) {
						var tmpPanel = panels[i];
						if ( tmpPanel.GetCardInfo() == null ) {
							tmpPanel.SetActiveFullImage( false );
						}
					}
				}
				return;
			}

			// クリックカード選択
			m_clickCard = cardInfo;
			// When the deck is full, empty panels show the full image while a list card is
			// selected.
			if ( isMaxCapacity ) {
				for ( int i = 0; i < panels.Length; i++ ) {
					var tmpPanel = panels[i];
					if ( tmpPanel.GetCardInfo() == null ) {
						tmpPanel.SetActiveFullImage( true );
					}
				}
			}
			SetJobPanelTint( cardInfo.jobId );
		}

		// カードに対しカーソルが乗ったら
		private void OnMouseOverCard(Card cardInfo) {
			// すでにそのカードを選択しているなら何もしない
			if ( m_clickCard != null && m_clickCard.cardSeqId == cardInfo.cardSeqId) {
				return;
			}

			// すでにマウスカーソルが乗っているカードなら何もしない
			if ( m_mouseOverCard != null && m_mouseOverCard.cardSeqId == cardInfo.cardSeqId) {
				return;
			}

			cardInfoPopUpList.Setup( cardInfo );
			cardInfoPopUpList.SetActive ( true );
			m_mouseOverCard = cardInfo;
		}

		// カードからカーソルが離れたら
		private void OnMouseOutCard(Card cardInfo) {
			// When the cursor leaves, the popup goes back to the clicked card if there is one, and
			// is hidden otherwise.
			m_mouseOverCard = null;
			if ( m_clickCard != null ) {
				cardInfoPopUpList.Setup( m_clickCard );
				return;
			}
			cardInfoPopUpList.SetActive ( false );
		}

		// デッキを見ている時の処理
		private void OnClickDeckCard(FormationDeckCard deckCard) {
			ResetJobPanelTint();

			// cardInfo is null for an empty panel. slot is the logical slot, not the panel index.
			var cardInfo = deckCard.GetCardInfo();
			int slot     = deckCard.GetSlot();

			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
			// 指揮官が表示されていたらプレイアブルキャラ達の処理
			if ( showedDeckIndex == 0 && m_clickDeckCardSlot == -1 && cardInfo != null && cardInfo.leader ) {
				foreach ( var tmpCard in cards ) {
					if ( tmpCard.Info.provisional ) {
						tmpCard.SetProvisionalSelect( false );
					}
				}
			}

			//クリックしているカードと同じカードを指定していた場合
			//かつ選択部隊が現在の部隊と同じだった場合
			if (m_clickDeckCardSlot == slot && showedDeckIndex == selectedCardDeckIndex) {
				//初期化
				m_clickDeckCard     = null;
				m_clickDeckCardSlot = -1;

				selectedCard          = null;
				selectedCardDeckIndex = -1;
				selectedCardSlot      = -1;

				foreach ( var tmpCard in cards ) {
					if ( tmpCard.Info.deckIndex != showedDeckIndex && tmpCard.Info.provisional ) {
						tmpCard.SetProvisionalSelect( true );
					}
				}
				deckFullImage.gameObject.SetActive(false);
				return;
			}
			// カードが概要ウィンドウから選ばれている場合
			if (m_clickCard != null) {
				var rpc = SingletonComponent<RpcService>.Instance;

				// クリックしたカードが部隊にあった場合
				if ( m_clickCard.deckIndex != -1 && m_clickCard.deckIndex != showedDeckIndex ) {
					// スロットの入れ替え
					long tempDeckSlot = GetCardslot( m_clickCard.deckIndex, m_clickCard.cardSeqId );
					clickSlot = slot;
					rpc.Call(Commands.Deck.MoveBetweenDecks((int)m_clickCard.deckIndex, (int)tempDeckSlot, showedDeckIndex, slot), delegate (JsonObject result) {
						SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_clickCard.cardId, 10200001);
						OnMoveBetweenDecks(result);
						Initialize();
					});
				} else {
					// 部隊に配属
					setCard = m_clickCard.cardSeqId;
					clickSlot = slot;
					rpc.Call(Commands.Deck.SetSlot(showedDeckIndex, slot, m_clickCard.cardSeqId), delegate (JsonObject result) {
						SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_clickCard.cardId, 10200001);
						OnRpcSetSlot(result);
						Initialize();
					});
				}
				return;
			}

			// 以下選択状態でのみ処理
			if ( m_clickDeckCardSlot != -1 || selectedCardSlot != -1 ) {
				// 別部隊からインスコする
				if ( showedDeckIndex != selectedCardDeckIndex && selectedCardSlot != -1 ) {
					if ( selectedCard != null && cardInfo != null ) {
						// クリックしたキャラにキャラをインスコする
						// スロットの入れ替え
						long tempDeckSlot = GetCardslot( selectedCard.deckIndex, selectedCard.cardSeqId );
						clickSlot = slot;
						var rpc = SingletonComponent<RpcService>.Instance;
						rpc.Call(Commands.Deck.MoveBetweenDecks((int)selectedCard.deckIndex, (int)tempDeckSlot, showedDeckIndex, slot), delegate (JsonObject result) {
							SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(selectedCard.cardId, 10200001);
							OnMoveBetweenDecks(result);
						});
						return;
					}
					cardInfoPopUpDeck.SetActive (false);
					cardInfoPopUpList.SetActive (false);
					m_mouseOverDeckCardSlot = -1;
					m_clickDeckCard         = null;
					m_clickDeckCardSlot     = -1;
				} else {
					// 実際のキャラ交換処理部分
					if ( m_clickDeckCard != null ) {
						// クリックしているカードと、部隊に配置されているカードを交換する
						var rpc = SingletonComponent<RpcService>.Instance;
						setCard = m_clickDeckCard.cardSeqId;
						clickSlot = slot;
						rpc.Call(Commands.Deck.SetSlot(showedDeckIndex, slot, m_clickDeckCard.cardSeqId), delegate (JsonObject result) {
							SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_clickDeckCard.cardId, 10200001);
							OnRpcSetSlot(result);
						});
						return;
					}
					// The selected panel was empty and the clicked one is occupied, so the clicked
					// card is placed into the selected empty slot.
					if ( m_clickDeckCard == null && cardInfo != null ) {
						// クリックしているカードと、部隊に未配置のカードを交換する
						var rpc = SingletonComponent<RpcService>.Instance;
						setCard = cardInfo.cardSeqId;
						clickSlot = m_clickDeckCardSlot;
						rpc.Call(Commands.Deck.SetSlot(showedDeckIndex, m_clickDeckCardSlot, cardInfo.cardSeqId), delegate (JsonObject result) {
							SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(cardInfo.cardId, 10200001);
							OnRpcSetSlot(result);
						});
						return;
					}
					// Both panels are empty, so the old selection is cleared and the code falls
					// through to select the new panel.
					GetDeckCardClass(m_clickDeckCardSlot).Initialize();
					cardInfoPopUpDeck.SetActive (false);
					cardInfoPopUpList.SetActive (false);
					m_mouseOverDeckCardSlot = -1;
					m_clickDeckCard         = null;
					m_clickDeckCardSlot     = -1;

					selectedCard            = null;
					selectedCardDeckIndex   = -1;
					selectedCardSlot        = -1;
				}
			}

			// クリックした部隊カードを選択状態にする
			if ( m_clickDeckCardSlot != -1 ) {
				var tmpPanel = GetDeckCardClass( m_clickDeckCardSlot );
				tmpPanel.SetActiveSelectFrame( false );
			}
			// The selection is recorded twice: in the m_click fields for this deck, and in the
			// selected fields, which survive a deck switch.
			m_clickDeckCard         = cardInfo;
			m_clickDeckCardSlot     = slot;
			selectedCardDeckIndex   = showedDeckIndex;
			selectedCard            = cardInfo;
			selectedCardSlot        = slot;
			m_mouseOverDeckCardSlot = slot;
			cardInfoPopUpDeck.SetActive (true);
			if ( cardInfo != null ) {
				cardInfoPopUpDeck.Setup( cardInfo );
				SetJobPanelTint( cardInfo.jobId );
			} else {
				cardInfoPopUpDeck.SetupNoParam();
				// When an empty panel is selected, the full image shows if the deck is already at
				// capacity.
				deckFullImage.gameObject.SetActive(isMaxCapacity);
			}
		}

		private void ResetJobPanelTint() {
			for ( int i = 0; i < panels.Length; i++ ) {
				var panel = panels[i];
				panel.ResetTint();
			}
		}

		private void SetJobPanelTint( long jobId ) {
			// プレイアブルキャラの場合全部塗る
			var pattern = (jobId == 104 || jobId == 108) ? JobSlotTypeAll : ( jobId < 104 ) ? JobSlotTypeFront : JobSlotTypeBack ;
			if ( isFront == 0 ) {
				if ( pattern == JobSlotTypeFront || pattern == JobSlotTypeBack) {
					pattern = pattern == JobSlotTypeFront ? JobSlotTypeBack : JobSlotTypeFront;
				}
			}
			for ( int i = 0; i < panels.Length; i++ ) {
				if ( pattern[i] == 1 ) {
					var panel = panels[i];
					panel.Tint();
				} else {
					var panel = panels[i];
					panel.ResetTint();
				}
			}
		}

		// 部隊のカードに対しカーソルが乗ったら
		private void OnMouseOverDeckCard(Card cardInfo, int slot) {
			// すでにそのカードを選択しているなら何もしない
			if (m_mouseOverDeckCardSlot == slot && selectedCardDeckIndex == showedDeckIndex) {
				return;
			}

			// 選択しているカードがいて、選択部隊が現在表示部隊と一緒なら
			if ( selectedCardDeckIndex == showedDeckIndex ) {
				GetDeckCardClass (slot).SetActiveMouseOverFrame(true);
			}

			// With a selection from another deck, hovering the selected card shows it in the deck
			// popup. The test compares Card references.
			if ( IsSelectedCardInOtherDeck() && cardInfo == selectedCard ) {
				cardInfoPopUpDeck.SetActive (true);
				cardInfoPopUpDeck.Setup(cardInfo);
			}

			// 部隊カードをクリック時、もしくは別部隊を見ているとき
			if ( m_clickDeckCardSlot != -1 || ( IsSelectedCardInOtherDeck() && cardInfo != selectedCard) ) {
				cardInfoPopUpList.SetActive (true);
				if ( cardInfo != null ) {
					cardInfoPopUpList.Setup(cardInfo);
				} else {
					cardInfoPopUpList.SetupNoParam();
				}
			} else {
				cardInfoPopUpDeck.SetActive (true);
				if ( cardInfo != null ) {
					cardInfoPopUpDeck.Setup( cardInfo );
				} else {
					cardInfoPopUpDeck.SetupNoParam();
				}
				m_mouseOverDeckCardSlot = slot;
			}
		}

		// 部隊のカードからカーソルが離れたら
		private void OnMouseOutDeckCard(int slot) {
			// Hides the hover frame, then hides whichever popup OnMouseOverDeckCard would have
			// used for this state.
			GetDeckCardClass (slot).SetActiveMouseOverFrame(false);
			// カードから別部隊にインスコ指定しているカードがあるならカードのポップアップのみ
			if ( m_clickDeckCardSlot != -1 || IsSelectedCardInOtherDeck() ) {
				cardInfoPopUpList.SetActive (false);
			} else {
				cardInfoPopUpDeck.SetActive (false);
				m_mouseOverDeckCardSlot = -1;
			}

			// With a selection from another deck, its popup is shown again by replaying a hover on
			// the selected card.
			if ( IsSelectedCardInOtherDeck() ) {
				OnMouseOverDeckCard(selectedCard, selectedCardSlot);
			}
		}

		// 別部隊にカードがセットされているか?
		private bool IsSelectedCardInOtherDeck() {
			// True when a panel was chosen in a deck other than the one shown.
			return ( selectedCard != null && selectedCardDeckIndex != showedDeckIndex && selectedCardSlot != -1 );
		}

		// デッキ::デッキ切り替えボタンクリック
		private void OnClickDeckSelectButton(int index) {
			deckButtons.ForEach(deckButton => {
				deckButton.Release();
			});
			deckButtons[index].Select();
			// カードを概要カードウィンドウから選択状態の場合
			if ( m_clickCard != null) {
				// The list card's normal look is restored before m_clickCard is cleared, since the
				// card can no longer be found afterwards.
				cards.Find(i => i.Info.cardSeqId == m_clickCard.cardSeqId).ChangeButtonAppearance();
				m_clickCard = null;
				cardInfoPopUpList.SetActive(false);
			}

			m_clickDeckCard         = null;
			m_clickDeckCardSlot     = -1;
			m_mouseOverDeckCardSlot = -1;

			// デッキセット処理
			showedDeckIndex = index;
			CreateDeckCardList(DeckInfoList[index]);
			Remove3DModel();
			Play3DModel();
			SetExpeditionState();

			deckFullImage.gameObject.SetActive(false);
			// Returning to the deck where a panel was chosen restores that panel's selection and
			// popup.
			if ( selectedCardSlot != -1 && selectedCardDeckIndex == index ) {
				GetDeckCardClass(selectedCardSlot).Select();
				m_clickDeckCard         = selectedCard;
				m_clickDeckCardSlot     = selectedCardSlot;
				m_mouseOverDeckCardSlot = selectedCardSlot;
				cardInfoPopUpDeck.SetActive(true);
				if ( selectedCard != null ) {
					cardInfoPopUpDeck.Setup(selectedCard);
				} else {
					cardInfoPopUpDeck.SetupNoParam();
					deckFullImage.gameObject.SetActive(isMaxCapacity);
				}
			}
			// Each list card updates its availability for the newly shown deck.
			cards.ForEach(card => {
				card.SetButtonAvailablity();
			});

			// 部隊を見たら部隊欄で演出状態を解除
			ResetJobPanelTint();
		}

		// 部隊から解除ボタンをクリック
		public void OnClickRemoveMenberButton() {
			var rpc = SingletonComponent<RpcService>.Instance;
			// Uses the selected panel's slot. The button is only interactable while a deck card is
			// selected.
			clickSlot = m_clickDeckCardSlot;
			rpc.Call(Commands.Deck.UnsetSlot(showedDeckIndex, m_clickDeckCardSlot), delegate (JsonObject result) {
				OnUnsetSlot(result);
				ResetJobPanelTint();
			});
		}

		// 総員帰還ボタンをクリック
		public void OnClickRemoveAllButton() {
			var rpc = SingletonComponent<RpcService>.Instance;
			// The UnsetAll response is the updated deck, which OnDeckChenge stores before fetching
			// the cards again.
			rpc.Call(Commands.Deck.UnsetAll(showedDeckIndex), delegate (JsonObject result) {
				OnDeckChenge(result);
			});
		}

		// 遠征中状態変更
		public void SetExpeditionState () {
			// 選択した部隊が遠征中か
			bool isSelectExpedition = DeckInfoList[showedDeckIndex].cards.Find(card => card.location == 7) != null;

			expeditionTelop.SetActive(isSelectExpedition);
			changeViewRotate.interactable = !isSelectExpedition;
			deckDetailButton.interactable = !isSelectExpedition;
		}

		// 立ち絵
		private void Remove3DModel() {
			// コンテナの子供を全廃棄
			for (int i = 0; i < uvAnimatorContainerFront.transform.childCount; i++)
			{
				// Unity's Destroy takes effect at the end of the frame, so childCount stays the
				// same and this index loop reaches every child.
				Destroy(uvAnimatorContainerFront.transform.GetChild(i).gameObject);
			}
			for (int i = 0; i < uvAnimatorContainerBack.transform.childCount; i++)
			{
				Destroy(uvAnimatorContainerBack.transform.GetChild(i).gameObject);
			}
			// unitList is cleared so Play3DModel can add each slot again.
			unitList.Clear();
		}

		// 立ち絵再生
		private void Play3DModel()
		{
			// Each deck card spawns a model: slots below 3 go in the front container and the rest
			// in the back. Positions come from the anchors, reversed when isFront is 0. Slots must
			// be unique within a deck, because Dictionary.Add rejects a duplicate key.
			var deckInfo = DeckInfoList[showedDeckIndex];
			troopIconManager.Initialize();
			deckInfo.cards.ForEach(i => {
				var parent = (i.slot < 3) ? uvAnimatorContainerFront : uvAnimatorContainerBack;
				var tmpPos = isFront == 1 ? charaPanelTrans.Select( j => j.position ).ToArray() : charaPanelTrans.Reverse().Select( j => j.position ).ToArray();
				var uvAnimator = Instantiate(uvAnimatorPrefab);
				uvAnimator.transform.SetParent(parent.transform);
				uvAnimator.transform.localPosition = tmpPos[i.slot];
				uvAnimator.transform.localScale = new Vector3(1000, 1000, 1000);
				uvAnimator.transform.GetChild(0).GetComponent<UVAnimationTester>().Play(i, isFront, "idle", 0, 30);
				troopIconManager.Setup(i.slot, isFront == 1, i.leader);
				unitList.Add(i.slot, uvAnimator);
			});
		}

		// カードの詳細ページを開く時の処理
		public void OpenCharacterDetail(Card card = null) {
			// With no card passed in, the clicked list card is used first, then the clicked deck
			// card. Closing the view returns the card list through OnCloseWindowWithoutUpdateCard.
			if (card == null) {
				card = m_clickCard;
			}
			if ( card == null && showedDeckIndex < DeckInfoList.Count) {
				card = m_clickDeckCard;
			}
			var ctx = new AllUnitInfoView.Context();
			ctx.selectCard = card;
			ctx.cardAll = m_cardDataList;
			ctx.closeWindow = OnCloseWindowWithoutUpdateCard;
			ctx.subButtonEnable = false;
			ctx.closeType = AllUnitInfoView.CloseButtonType.Window;
			ctx.bgType = AllUnitInfoView.BackgroundType.Black;
			ctx.bgKey = "formation";

			SingletonComponent<ViewService>.Instance.AddView(ctx, null);
			openPage = this.cardScrollPager.GetPageNum();
		}

		// 各クラス連携情報
		public GameObject GetUVAnimator( int slot ) {
			// Returns null when no model was spawned for the slot.
			if( !unitList.ContainsKey( slot ) ) return null;
			return unitList [slot];

		}
	}
}
