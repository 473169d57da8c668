/*
 * Drives a jewel betting panel for one deck, with eight held-jewel slots, up to three bet buttons
 * and a buy button. Setup and Updatejewel first call UpdateDeckSelect, which rebuilds the card row
 * and picks the live bet buttons from needQuestBet, and then fill the held slots from the jewel
 * data. A click on a bet button moves one jewel between the held slots and the bet buttons, raises
 * onClickRuby and rechecks the buy button. rubyButtonList is built only in UpdateDeckSelect, so
 * that must run before ResetJewel, CheckButton or GetSetJewel are used.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
	public class DeckWeekBase : MonoBehaviour
	{
		// ルビーボタン
		[SerializeField]
		private Button buyButton;
		[SerializeField]
		private DeckRubyImage haveRubyImage1;
		[SerializeField]
		private DeckRubyImage haveRubyImage2;
		[SerializeField]
		private DeckRubyImage haveRubyImage3;
		[SerializeField]
		private DeckRubyImage haveRubyImage4;
		[SerializeField]
		private DeckRubyImage haveRubyImage5;
		[SerializeField]
		private DeckRubyImage haveRubyImage6;
		[SerializeField]
		private DeckRubyImage haveRubyImage7;
		[SerializeField]
		private DeckRubyImage haveRubyImage8;
		[SerializeField]
		private DeckRiseRubyButton rubyButton1;
		[SerializeField]
		private DeckRiseRubyButton rubyButton2;
		[SerializeField]
		private DeckRiseRubyButton rubyButton3;
		[SerializeField]
		private Text warningText;
		[SerializeField]
		private Text StrategyText;

		[SerializeField]
		private GameObject cardBaseGameObject;

		[SerializeField]
		private DeckCard cardPrefab;

		[SerializeField]
		private GameObject expeditionObject;

		/// <summary>
		/// Held-jewel slots in display order, filled in Awake. AddHoveRuby fills from index 0
		/// upward and RemoveHaveRuby empties from the end, which keeps held jewels packed at the
		/// front.
		/// </summary>
		private DeckRubyImage[] haveRubyButtonList;
		// 収めるルビー数
		private List<DeckRiseRubyButton> rubyButtonList;

		private Deck deckData;
		private QuestJewel jewelData;
		private QuestStage questStage;

		// カードリストデータ
		private List<DeckCard> deckCardList;

		// 紫玉最大数のフラグ
		private bool isMaxJewel = false;

		public event Action onClickBuyEvent;

		public event Action onClickRuby;

		private void Awake ()
		{
			isMaxJewel = false;
			// The array order fixes the slot indices: haveRubyImage1 is index 0 and haveRubyImage8
			// is index 7.
			haveRubyButtonList = new DeckRubyImage[]{
				haveRubyImage1,
				haveRubyImage2,
				haveRubyImage3,
				haveRubyImage4,
				haveRubyImage5,
				haveRubyImage6,
				haveRubyImage7,
				haveRubyImage8
			};

			// ボタンの動き
			buyButton.OnClickAsObservable().Subscribe (_ => { OnBuyClick(); });

			// ルビー動き
			rubyButton1.onClickEvent += OnRubyClick;
			rubyButton2.onClickEvent += OnRubyClick;
			rubyButton3.onClickEvent += OnRubyClick;

			Initialization();
		}
      
		// 初期化
		private void Initialization ()
		{

		}

		public void Setup (Deck deck, QuestJewel jewel, QuestStage questStage)
		{
			UpdateDeckSelect (deck, jewel, questStage);
			// 保有ルビー数
			var haveJewelCount = jewelData.jewels.Count;
			var fullJewel = true;

			// Slots past the number of held jewels get a placeholder jewel with status 3.
			// fullJewel stays true only if every real jewel among the first eight has status 2,
			// and it also stays true when no jewels are held.
			for (int i = 0; i < haveRubyButtonList.Length; i++) {
				if (i < haveJewelCount) {
					haveRubyButtonList [i].Setup (i, jewelData.jewels [i]);
					if(jewelData.jewels [i].status != 2){
						fullJewel = false;
					}
				} else {
					var deckJewel = new QuestJewel.Jewel ();
					deckJewel.position = i;
					deckJewel.status = 3;
					haveRubyButtonList [i].Setup (i, deckJewel);
				}
			}

			// 表示されている位置
			var value = fullJewel ? haveJewelCount : haveJewelCount - 1;
			// value is the held count, reduced by one unless fullJewel is true. Bet button i
			// empties held slot value-(1+i). For example, five jewels with statuses 2,2,0,0,0 give
			// value 4, so bet 0 empties slot 3 and bet 1 empties slot 2. Eight jewels that all
			// have status 2 give value 8, so bets 0 and 1 empty slots 7 and 6.
			for (int i = 0; i < rubyButtonList.Count; i++) {
				rubyButtonList [i].Setup (i);
				if (jewelData.jewels.Count > i && jewelData.jewels [i].status == 2) {
					rubyButtonList [i].SetRuby ();
					haveRubyButtonList [(value - (1 + i))].RemoveRuby ();
				}
			}
			
			// ボタンを押せなくする処理
			if (haveJewelCount < haveRubyButtonList.Length ||
				fullJewel == false) {
				isMaxJewel = false;
			} else {
				// Buy is locked only when at least eight jewels are held and all of the first
				// eight have status 2. CheckButton then returns early, so the button stays
				// disabled until a later Setup or Updatejewel clears isMaxJewel.
				buyButton.interactable = false;
				isMaxJewel = true;
			}
			CheckButton ();
		}

		// 全体を更新
		public void UpdateDeckSelect (Deck deck, QuestJewel jewel, QuestStage questStage)
		{
			this.questStage = questStage;
			deckData = deck;
			// A null jewel is replaced by an empty QuestJewel built from a null JsonDictionary, so
			// jewelData itself is never left null.
			if (jewel == null) {
				jewelData = new QuestJewel (new JsonDictionary (null));
			} else {
				jewelData = jewel;
			}


			StrategyText.text = deckData.strategyName;

			// Old card objects are destroyed before the list is replaced. One DeckCard is then
			// made per deck card, parented under cardBaseGameObject without keeping its world
			// position, and given its index.
			DestroyCard ();
			deckCardList = new List<DeckCard> ();

			for (int i = 0; i < deckData.cards.Count; i++) {
				var card = Instantiate (cardPrefab) as DeckCard;
				card.transform.SetParent (cardBaseGameObject.transform, false);
				card.Setup (deckData.cards [i]);
				card.SetIndex (i);
				deckCardList.Add (card);
			}
				// ルビーセット
			if (this.questStage.needQuestBet == 1) {
				// needQuestBet picks the visible bet buttons: 1 shows rubyButton2 alone, 2 shows
				// buttons 1 and 3, 3 shows all three, and any other value shows none.
				// rubyButtonList holds only the visible buttons, left to right, and OnRubyClick
				// fills it from the front and clears it from the back.
				rubyButton1.gameObject.SetActive (false);
				rubyButton2.gameObject.SetActive (true);
				rubyButton3.gameObject.SetActive (false);
				rubyButtonList = new List<DeckRiseRubyButton> { rubyButton2 };
			} else if (this.questStage.needQuestBet == 2) {
				rubyButton1.gameObject.SetActive (true);
				rubyButton2.gameObject.SetActive (false);
				rubyButton3.gameObject.SetActive (true);
				rubyButtonList = new List<DeckRiseRubyButton> { rubyButton1, rubyButton3 };
			} else if (this.questStage.needQuestBet == 3) {
				rubyButton1.gameObject.SetActive (true);
				rubyButton2.gameObject.SetActive (true);
				rubyButton3.gameObject.SetActive (true);
				rubyButtonList = new List<DeckRiseRubyButton> { rubyButton1, rubyButton2, rubyButton3 };
			} else {
				rubyButton1.gameObject.SetActive (false);
				rubyButton2.gameObject.SetActive (false);
				rubyButton3.gameObject.SetActive (false);
				rubyButtonList = new List<DeckRiseRubyButton> ();
			}
				

			// This runs before Setup or Updatejewel recompute isMaxJewel, so it still sees the
			// previous flag; both callers check again at their end.
			CheckButton ();
		}

		/// <summary>
		/// Refreshes the deck and the held slots in the same way as Setup, but does not replay
		/// bets: it never calls Setup, SetRuby or RemoveRuby on the bet buttons.
		/// </summary>
		public void Updatejewel (Deck deck, QuestJewel jewel, QuestStage questStage)
		{
			UpdateDeckSelect (deck, jewel, questStage);

			var haveJewelCount = jewelData.jewels.Count;
			var fullJewel = true;
			// 保有ルビー数
			for (int i = 0; i < haveRubyButtonList.Length; i++) {
				if (i < haveJewelCount) {
					haveRubyButtonList [i].Setup (i, jewelData.jewels [i]);
					if(jewelData.jewels [i].status != 2){
						fullJewel = false;
					}
				} else {
					var deckJewel = new QuestJewel.Jewel ();
					deckJewel.position = i;
					deckJewel.status = 3;
					haveRubyButtonList [i].Setup (i, deckJewel);
				}
			}
			// ボタンを押せなくする処理
			if (haveJewelCount < haveRubyButtonList.Length ||
				fullJewel == false) {
				isMaxJewel = false;
			} else {
				buyButton.interactable = false;
				isMaxJewel = true;
			}
			CheckButton ();
		}
		// 遠征部隊の設定
		public void SetExpedition(bool isExpedition)
		{
			expeditionObject.SetActive (isExpedition);
		}
		// 紫玉リセット
		public void ResetJewel ()
		{
			// Clears every visible bet, then calls AddRuby on all eight held slots from last to
			// first, placeholders included.
			for (var i = 0; i < rubyButtonList.Count; i++) {
				rubyButtonList [i].UnsetRuby ();
			}

			for (var i = haveRubyButtonList.Length - 1; i >= 0; i--) {
				haveRubyButtonList [i].AddRuby ();
			}

			CheckButton ();
		}

		// ボタンチェック
		public void CheckButton ()
		{			
			// While the max flag is set, the buy button keeps the disabled state that Setup or
			// Updatejewel gave it.
			if (isMaxJewel) {
				return;
			}

			// Buy is enabled only when no visible bet button holds a jewel, so with no bet buttons
			// at all it is enabled.
			bool isSet = true;
			for (int i = 0; i < rubyButtonList.Count; i++) {
				if (rubyButtonList [i].GetSetRuby ()) {
					isSet = false;
					break;
				}
			}

			if (isSet) {
				// 購入可能
				buyButton.interactable = true;

			} else {
				// 購入不可
				buyButton.interactable = false;
			}

		}

		// 削除
		public void RemoveWindow ()
		{
			DestroyCard();
		}

		// カードの破棄
		private void DestroyCard ()
		{
			// Destroys the card objects but keeps the list itself; UpdateDeckSelect replaces the
			// list right after calling this.
			if (deckCardList != null) {
				deckCardList.ForEach ((i) => {
					Destroy (i.gameObject);
				});
			}
		}

		/// <summary>
		/// Empties the highest-index held slot that has a jewel and reports whether such a slot was
		/// found.
		/// </summary>
		private bool RemoveHaveRuby ()
		{
			var isRemove = false;
			for (int i = haveRubyButtonList.Length - 1; i >= 0; i--) {
				if (haveRubyButtonList [i].GetSetRuby ()) {
					haveRubyButtonList [i].RemoveRuby ();
					isRemove = true;
					break;
				}
			}
			return isRemove;

		}

		/// <summary>
		/// Fills the lowest-index held slot that has no jewel and reports whether such a slot was
		/// found.
		/// </summary>
		private bool AddHoveRuby ()
		{
			var isAdd = false;
			for (int i = 0; i < haveRubyButtonList.Length; i++) {
				if (!haveRubyButtonList [i].GetSetRuby ()) {
					haveRubyButtonList [i].AddRuby ();
					isAdd = true;
					break;
				}
			}

			return isAdd;
		}

		// 紫玉が最大数かどうか
		public bool GetJewelMaxFlag ()
		{
			return isMaxJewel;
		}

		// セットされた紫玉数
		public int GetSetJewel ()
		{
			int setJewel = 0;
			foreach (var i in rubyButtonList) {
				if (i.GetSetRuby ()) {
					setJewel++;
				}
			}
			return setJewel;
		}

		public void SetWarningMessage(bool isMessage)
		{
			warningText.gameObject.SetActive (isMessage);
		}

		// ベット時の動き
		private void OnRubyClick (int index, bool setRubyFlag)
		{
			// A true flag returns a jewel to the held slots and then clears the set bet button
			// nearest the end of the list. If no held slot is free, no bet is cleared, but the
			// event still fires. A false flag takes a held jewel and sets the first free bet
			// button. If no held jewel is left, the click ends here without raising onClickRuby or
			// rechecking.
			if (setRubyFlag) {
				// セット
				if (AddHoveRuby ()) {
					for (int i = this.rubyButtonList.Count -1; i >= 0; i--) {
						if (this.rubyButtonList [i].GetSetRuby ()) {
							this.rubyButtonList [i].UnsetRuby ();
							break;
						}
					}
				}
			} else {
				// 解除
				if (!RemoveHaveRuby ()) {
					return;
				}
				for (int i = 0; i < this.rubyButtonList.Count; i++) {
					if (!this.rubyButtonList [i].GetSetRuby ()) {
						this.rubyButtonList [i].SetRuby ();
						break;
					}
				}
			}

			// onClickRuby fires before CheckButton, so listeners see the new bets while the buy
			// button still shows its old state.
			if (this.onClickRuby != null)
			{
				this.onClickRuby();
			}

			CheckButton ();
		}
        
		// 紫玉を買うボタンが押された時
		private void OnBuyClick ()
		{
			if (this.onClickBuyEvent == null)
			{
				return;
			}

			onClickBuyEvent();
		}

		private void OnJewelMaxJewelWarningConfirmClick()
		{
		}
	}
}
