/*
 * Shows the detail page of one collection card from a list and lets the user page through the
 * displayed cards. OnViewDidLoad first waits for the CharactersName asset bundle and copies the
 * context into fields. It then calls Initialize to fill the page from the current card and
 * SubscribeStream to wire the buttons and, when IsSP() is true, swipe paging. Paging replaces the
 * card field and reruns Initialize and RefreshContent. isVoice decides whether the voice list or
 * the detail text is visible, and it keeps its value across paging.
 */
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Commands;

namespace Quavibex
{
    public class CardCollectionDetailView : ViewBase
	{
		public class Context : ViewContext
		{
			public bool isGeneration1;
			public JsonObject card;
			public JsonCollection cards;
			public System.Action<long> resetNewIconAction;
			public bool isShowPagerButtons = true;
		}

		[SerializeField] private CardCollectionDetailCard characterImage;

		//名前、基本情報表示部
		[SerializeField] private Image characterName;
		[SerializeField] private TribeIcon tribeIcon;
		[SerializeField] private JobIcon jobIcon;
		[SerializeField] private Text message;
		[SerializeField] private Text description;
		[SerializeField] private Text illustrator;
		[SerializeField] private Text voiceActor;

		//ページャー
		[SerializeField] private Button pagerLeft;
		[SerializeField] private Button pagerRight;

		//操作ボタン
		[SerializeField] private Button zoomButton;
		[SerializeField] private Button voiceButton;
		[SerializeField] private Button messageButton;
		[SerializeField] private Button historyButton;
		[SerializeField] private Button closeButton;

		//コンテンツ詳細部
		[SerializeField] private GameObject detailContent;
		[SerializeField] private GameObject voiceContent;
		[SerializeField] private CollectionVoice voicePrefab;
		[SerializeField] private ScrollPager voicePrefabContainer;

		private JsonObject card;
		/// <summary>
		/// Starts as an empty collection and is replaced by the context's list, which paging scans
		/// by is_disp and display_order.
		/// </summary>
		private JsonCollection cards = new JsonCollection(null);
		private bool isGeneration1;
		private bool isVoice;

		private System.Action<long> resetNewIconAction;

		private float enemySpacing;

		private Vector3 startPos;
		private Vector3 endPos;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			AssetBundleService aseetService = SingletonComponent<AssetBundleService>.Instance;
			using (CoroutineUnifier unifier = new CoroutineUnifier(SingletonComponent<AssetBundleService>.Instance))
			{
				unifier.Add(aseetService.LoadAssetBundleAsyncCoroutine("CharactersName"));
				yield return unifier.Wait();
			}

			Context context = viewLoadEvent.GetContext<Context>();
			isGeneration1 = context.isGeneration1;
			card = context.card;
			cards = context.cards;
			resetNewIconAction = context.resetNewIconAction;

			//値の取得タイミングが違うので、、ここでとる
			enemySpacing = tribeIcon.Image.GetComponent<RectTransform>().sizeDelta.x;

			if (context.isShowPagerButtons == false)
			{
				pagerLeft.gameObject.SetActive(false);
				pagerRight.gameObject.SetActive(false);
			}

			Initialize();
			SubscribeStream();
		}

		private void Initialize()
		{
			JsonObject c = card;

			characterImage.ShowTexture((long)c["card_id"]);
			characterName.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCollectionCardName((long)c["card_id"]));
			characterName.SetNativeSize();

			// Disabled only when isGeneration1 is set and is_get_reborn is 0; every other
			// combination enables it.
			historyButton.interactable = !(isGeneration1 && ((int)card["is_get_reborn"]) == 0) ? true : false;
			messageButton.gameObject.SetActive(card.dictionary.ContainsKey("messages"));

			if ((int)c["card_type"] == 2) //エネミーの時はアイコンとかを消す
			{
				tribeIcon.gameObject.SetActive(false);
				jobIcon.gameObject.SetActive(false);
				illustrator.gameObject.SetActive(false);
				voiceActor.gameObject.SetActive(false);
				voiceButton.gameObject.SetActive(false);
				messageButton.gameObject.SetActive(false);
				historyButton.gameObject.SetActive(false);

				//キャラクター名をスペーサー分ずらす
				characterName.transform.position = new Vector3(characterName.transform.position.x - enemySpacing, characterName.transform.position.y, characterName.transform.position.z);

				//スペーサーを削除（以降敵コレクションは横から文章が始まる）
				enemySpacing = 0;
			}
			else //エネミー以外
			{
				tribeIcon.ChangeTexture((string)c["tribe"]);
				jobIcon.ChangeTexture((string)c["job_id"]);
			}

			message.text = (string)c["message"];
			description.text = (string)c["description"];
			illustrator.text = "絵：" + (string)c["illustrator"];
			voiceActor.text = "声：" + ((string)c["voice_actor"]);

			// Compares characters 5 to 8 of the card id, so for example "10015001" skips the
			// reset. The id text needs at least eight characters or Substring throws.
			if (c["card_id"].ToString().Substring(4, 4) != "5001") StartCoroutine(ResetNewIcon());
		}

		private void SubscribeStream()
		{
			voiceButton.OnClickAsObservable().Subscribe(_ =>
			{
				// Each click flips between the voice list and the detail text.
				isVoice = !isVoice;
				RefreshContent();
			});

			messageButton.OnClickAsObservable().Subscribe(_ =>
			{
				MessageCollectionView.Context messageContext = new MessageCollectionView.Context();
				messageContext.card = card;

				SingletonComponent<ViewService>.Instance.AddModalView(messageContext);
			});

			zoomButton.OnClickAsObservable().Subscribe(_ =>
			{
				characterImage.GetComponent<CardCollectionDetailCard>().Zoom();
			});

			historyButton.OnClickAsObservable().Subscribe(_ =>
			{
				CardCollectionDetailHistoryView.Context context = new CardCollectionDetailHistoryView.Context();
				context.histories = (JsonCollection)card["histories"];

				SingletonComponent<ViewService>.Instance.AddModalView(context);
			});

			pagerLeft.OnClickAsObservable().Subscribe(_ =>
			{
				ShowPrevCharacter();
			});
			pagerRight.OnClickAsObservable().Subscribe(_ =>
			{
				ShowNextCharacter();
			});

			closeButton.OnClickAsObservable().Subscribe(_ =>
			{
				RemoveSelf();
			});

			if (ConfigService.Instance.General.IsSP())
			{
				//スワイプ処理
				IObservable<Vector3> start = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonDown(0)).Select(_ => Camera.main.ScreenToWorldPoint(Input.mousePosition)).Do(v => startPos = v);

				// Take(1) makes each subscription to end finish at the first release, and Do
				// stores the positions in the fields that the handler below reads.
				IObservable<Vector3> end = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0)).Select(_ => Camera.main.ScreenToWorldPoint(Input.mousePosition)).Take(1).Do(v => endPos = v);

				// SelectMany pairs every press with the next release and emits the start point
				// minus the end point in world space.
				start.SelectMany(startPos => end.Select(endPos =>  startPos - endPos))
				.Subscribe(v =>
				{
					// cpos is the image's x position plus half its width. A swipe counts only if
					// its start or end point lies to the right of cpos.
					float cpos = characterImage.transform.position.x + characterImage.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
					if (v.magnitude < 50) return;  //反応するしきい値設定
					if(startPos.x > cpos || endPos.x > cpos)
					{
						
						if (Mathf.Abs(v.x) > Mathf.Abs(v.y)) //縦移動より横移動が大きかったら
						{
							// A positive x means the pointer moved left. For example, start x 300
							// and end x 200 give 100, which shows the next card.
							if (0f < v.x) { ShowNextCharacter(); }
							else { ShowPrevCharacter(); }
						}
					}
				});
			}
		}

		/// <summary>
		/// Picks the last displayed card, in collection order, whose display_order is below the
		/// current one; if there is none, it wraps to the last displayed card.
		/// </summary>
		void ShowPrevCharacter()
		{
			JsonObject prev = null, last = null;
			cards.ForEach(card =>
			{
				if ((bool)card["is_disp"] && (int)card["display_order"] < (int)this.card["display_order"]) prev = card;
				if ((bool)card["is_disp"]) last = card;
			});
			this.card = prev ?? last;
			Initialize();
			RefreshContent();
		}

		void ShowNextCharacter()
		{
			JsonObject next = null, first = null;
			// Reversing makes the scan keep the first match in original order for next and the
			// first displayed card for first; the second Reverse restores the shared list.
			cards.Reverse();
			cards.ForEach(card =>
			{
				if ((bool)card["is_disp"] && (int)card["display_order"] > (int)this.card["display_order"]) next = card;
				if ((bool)card["is_disp"]) first = card;
			});
			cards.Reverse();
			this.card = next ?? first;
			Initialize();
			RefreshContent();
		}

		private void RefreshContent()
		{
			// AllChildDestroy runs on every refresh before isVoice is checked, so it also runs
			// when details are shown.
			voicePrefabContainer.AllChildDestroy();
			voiceContent.SetActive(isVoice);
			detailContent.SetActive(!isVoice);

			if (isVoice)
			{
				JsonCollection voices = (JsonCollection)card["voices"];
				voices.ForEach(voice =>
				{
					CollectionVoice instance = Instantiate(voicePrefab);
					voicePrefabContainer.SetChild(instance.gameObject);
					instance.transform.localPosition = Vector3.zero;
					instance.Initialize(voice, (long)card["card_id"]);
				});
				// The button's own sprite changes to the highlighted image while voices show and
				// to the pressed image otherwise.
				voiceButton.image.sprite = voiceButton.spriteState.highlightedSprite;
			}
			else
			{
				voiceButton.image.sprite = voiceButton.spriteState.pressedSprite;
			}
		}

		IEnumerator ResetNewIcon()
		{
			// Calls the caller's callback with the card id first, then sends CardBook.ResetNew and
			// waits for the RPC; the response is not read afterwards.
			if (resetNewIconAction != null) resetNewIconAction((long)card["card_id"]);
			RpcService rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response responce = rpc.ObtainResponse();
			yield return rpc.CallWait(CardBook.ResetNew(int.Parse((string)card["card_id"])), responce);
		}
	}
}
