/*
 * Drives the lore menu by switching one sub-window area between the card list and a chosen card's
 * story. Setup fetches the user's cards over RPC and collapses them to one entry per cardId. It
 * then opens the list or, when a SelectMemory is given, that card's story directly. Picking a card
 * hides the list and loads the character art and that card's stages before building a
 * LoreStoryWindow; OnClickBack returns from story to list. eWindowType tracks which view is
 * current.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex {

	public class LoreMenuWindow : MonoBehaviour {
		[SerializeField]
		private LoreCardListWindow listWindowPrefab;
		[SerializeField]
		private LoreStoryWindow storyPrefab;
		[SerializeField]
		private Image charaImage;
		[SerializeField]
		private GameObject subWindowObject;
		[SerializeField]
		private Sprite topCharaImage;

		/// <summary>消化済みユーザのカード情報.</summary>
		private List<Card> allCards;
		/// <summary>消化済みユーザのカード情報(筋肉で並び変え).</summary>
		private List<Card> cards;

		/// <summary>ステージ一覧データ.</summary>
		private List<Models.LoreStage> stageDatas;

		/// <summary>英傑一覧.</summary>
		private LoreCardListWindow listWindow;
		/// <summary>選択UI.</summary>
		private LoreStoryWindow storyWindow;

		/// <summary>状態.</summary>
		private WindowType eWindowType;

		/// <summary>選択インデックス.</summary>
		private int selectIndex;
		/// <summary>総英傑数.</summary>
		private int totalCardCount;
		/// <summary>前回選択状態を保存する</summary>
		private QuestView.SelectMemory selectMemory;

		/// <summary>AP時間更新のコルーチン.</summary>
		private Coroutine restTimeCoroutine;

		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake() {
			this.eWindowType = WindowType.CardList;
		}

		/// <summary>
		/// Setup.
		/// </summary>
		/// <returns>コルーチン.</returns>
		/// <param name="backButton">戻るボタン</param>
		public IEnumerator Setup(Button backButton, QuestView.SelectMemory selectMemory = null) {
			this.selectMemory = selectMemory;

			// Cards must be parsed before either view is built, since both read cards.
			yield return StartCoroutine(CallRequest(eRequestType.GetCards));

			if (this.selectMemory != null) {
				if (listWindow != null) {
					listWindow.gameObject.SetActive (false);
				}

				// With a memory, the list is not created here; SetCard builds it later when going
				// back.
				StartCoroutine (SetStory (this.selectMemory));
			} else {
				this.SetCard (false);
			}
		}

		/// <summary>
		/// 英傑一覧
		/// </summary>
		private void SetCard(bool isReturn = false) {
			eWindowType = WindowType.CardList;
			this.DeleteSubWindow();

			this.charaImage.sprite = this.topCharaImage;

			// 生成されてなければ
			if (this.listWindow == null) {
				// 英傑一覧作成
				this.listWindow = Instantiate(this.listWindowPrefab) as LoreCardListWindow;
				// 親フィールド設定
				this.listWindow.transform.SetParent(this.subWindowObject.transform, false);

				// The list is built once and reused afterwards; with no cards, the character image
				// is hidden.
				if (cards.Count <= 0) {
					charaImage.gameObject.SetActive (false);
				} else {
					charaImage.gameObject.SetActive (true);
				}

				// カード一覧をセット情報をセット
				this.listWindow.Setup(cards, totalCardCount);
				// カードのクリックイベント
				this.listWindow.onClickCardEvent += OnClickCardButton;

				//戻るときはページ移動
				if (isReturn && selectMemory != null && selectMemory.loreCardId != null) {
					// Only a first build made while returning from a remembered story jumps to the
					// page holding that card.
					listWindow.ChangeListPage (long.Parse(selectMemory.loreCardId));
				}
			}
			else {
				// カードを非選択状態にする
				this.listWindow.ResetCard();

				// アクティブにする
				this.listWindow.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// ストーリー
		/// </summary>
		public IEnumerator SetStory(QuestView.SelectMemory selectMemory = null) {
			eWindowType = WindowType.Story;
			this.DeleteSubWindow();

			var param = new ArrayList();

			// The remembered id is matched against the deduplicated cards. If none matches, the
			// coroutine stops after the story window was cleared, leaving eWindowType at Story
			// with no story window built.
			var card = cards.Find(i => i.cardId == long.Parse(selectMemory.loreCardId));

			if (card == null) {
				yield break;
			}

			// The sprite load and the stage request run one after the other, and the story window
			// is built only once stageDatas holds this card's stages.
			yield return SingletonComponent<AssetBundleService>.Instance.LoadAssetAsyncCoroutine<Sprite>(ImageHelper.GetLoreCharactor(long.Parse(selectMemory.loreCardId)), (Sprite asset) => {
				this.charaImage.sprite = asset;
			}, BundleCacheLevel.MIN, true);

			param.Add(card.cardId);

			yield return CallRequest(eRequestType.GetStage, param);

			this.storyWindow = Instantiate(this.storyPrefab) as LoreStoryWindow;
			this.storyWindow.transform.SetParent(this.subWindowObject.transform, false);
			this.storyWindow.onClickFormationSelectEvent += OnClickUnitButton;
            // The story window always starts on its first stage, because no quest id is passed.
            this.storyWindow.setup (stageDatas, null);
		}

		/// <summary>
		/// ストーリー
		/// </summary>
		public IEnumerator ChangeStory(Card card) {
			eWindowType = WindowType.Story;
			this.DeleteSubWindow();

			var param = new ArrayList();

			yield return SingletonComponent<AssetBundleService>.Instance.LoadAssetAsyncCoroutine<Sprite>(ImageHelper.GetLoreCharactor(card.cardId), (Sprite asset) => {
				this.charaImage.sprite = asset;
			}, BundleCacheLevel.MIN, true);

			param.Add(card.cardId);

			yield return CallRequest(eRequestType.GetStage, param);

			this.storyWindow = Instantiate(this.storyPrefab) as LoreStoryWindow;
			this.storyWindow.transform.SetParent(this.subWindowObject.transform, false);
			this.storyWindow.onClickFormationSelectEvent += OnClickUnitButton;
			this.storyWindow.setup (stageDatas, null);
		}

		/// <summary>
		/// RPC呼び出し.
		/// </summary>
		/// <returns>コルーチン</returns>
		/// <param name="type">リクエスト種別.</param>
		/// <param name="param">パラメーター.</param>
		private IEnumerator CallRequest(eRequestType type, ArrayList param = null) {
			// Both request types share one response. A null result is not parsed, so cards or
			// stageDatas keep their earlier values.
			var rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response response = rpc.ObtainResponse();
			switch (type) {
			case eRequestType.GetCards:
				//カード情報
				yield return rpc.CallWait(global::Quavibex.Commands.Quest.GetCardQuestCardsAll(), response);
				break;
			case eRequestType.GetStage:
				//ステージ情報
				yield return rpc.CallWait(global::Quavibex.Commands.Quest.CardQuests((long)param[0]), response);
				break;
			}
		
			if (response.result != null) {
				AnalysisJson(response.result, type);
			}
		}

		/// <summary>
		///  RPC呼び出し結果の解析
		/// </summary>
		/// <param name="jsonObj">Jsonオブジェクト.</param>
		/// <param name="type">リクエスト種別.</param>
		private void AnalysisJson(JsonObject jsonObj, eRequestType type) {
			switch (type) {
			case eRequestType.GetCards :
					//データを取得
					allCards= new List<Quavibex.Models.Card> ();
					JsonObject cardsObject = jsonObj.dictionary.GetObject ("cards");
					// A missing total_card_count reads as 0.
					totalCardCount = (int)jsonObj.dictionary.GetValue ("total_card_count", 0L);

					//データをCardに変換
					var allList = cardsObject.collection;

					if (allList != null) {
						allList.ForEach (i => {
							Quavibex.Models.Card c = new Quavibex.Models.Card (i.dictionary);
							allCards.Add (c);
						});
					}

					//筋肉ソート
					var temp = new List<Quavibex.Models.Card> ();
					temp = allCards.ToList ();
					cards = new List<Card> ();

					// OrderBy is stable, so copies sharing a cardId keep their server order within
					// each run.
					temp = temp.OrderBy (value => value.cardId).ToList();

					// tempIndex marks the first element of the current cardId run. Each run
					// collapses to the copy with the highest trustLevel, then the highest
					// trustExp; a full tie keeps the earlier copy. For example, cardId 5 as (lv 2,
					// exp 10), (lv 3, exp 0), (lv 3, exp 5) keeps (lv 3, exp 5).
					int tempIndex = -1;

					//シリアルだと絆がおかしくなる
					for (var i = 0; i < temp.Count; ++i) {
						if (tempIndex == -1) {
							tempIndex = i;
							cards.Add (temp [i]);
						} else if (temp [tempIndex].cardId != temp [i].cardId) {
							tempIndex = i;
							cards.Add (temp [i]);
						} else {
							if (cards [cards.Count - 1].trustLevel < temp [i].trustLevel) {
								cards [cards.Count - 1] = temp [i];
							} else if (cards [cards.Count - 1].trustLevel == temp [i].trustLevel && cards [cards.Count - 1].trustExp < temp [i].trustExp) {
								cards [cards.Count - 1] = temp [i];
							}
						}
					}
				break;
			case eRequestType.GetStage :
				// Each GetStage response replaces the whole stage list.
				stageDatas = null;
				stageDatas = new List<Models.LoreStage>();
				//データをStageに変換
				jsonObj.collection.ForEach(i => {
					var c = new Models.LoreStage(i.dictionary);
					stageDatas.Add(c);
				});
				break;
			}
		}

		/// <summary>
		/// ストーリーウィンドウ削除
		/// </summary>
		private void DeleteSubWindow() {
			if (this.storyWindow != null) {
				Destroy (this.storyWindow.gameObject);
			}
		}

		//戻る
		public bool OnClickBack() {
			// false tells the caller the back press was handled here by returning to the list;
			// true leaves it to the caller.
			if (this.eWindowType == WindowType.Story) {
				SetCard (true);
				return false;
			}
			return true;
		}

		/// <summary>クリックイベント.</summary>
		private void OnClickCardButton(Card card, int index) {
			if (this.listWindow != null) {
				// 英傑一覧非表示
				this.listWindow.gameObject.SetActive(false);
			}
			// The list is only hidden, not destroyed, so going back reuses it as it was.
			StartCoroutine (ChangeStory (card));
		}

		/// <summary>ストーリークリックイベント.</summary>
		private void OnClickUnitButton(Quavibex.Models.LoreStage loreStage) {
		}

		/// <summary>ウィンドウの状態.</summary>
		private enum WindowType {
			CardList,
			Story
		};

		/// <summary>リクエストの内容.</summary>
		private enum eRequestType {
			GetCards,
			GetStage
		}
	}
}
