/*
 * A confirmation pop-up for engraving a rune into an equipment slot, using the magic amount the
 * server estimates for it. On load it copies the equipment, chosen runes and the four needed
 * resources from the view context and wires the three buttons. It then waits for an estimate
 * request that sends those resource amounts, storing the returned need_magic before the display is
 * built. SetField shows how much of each resource is missing and the magic before and after, and
 * enables confirm only when held magic covers the need. Confirm sends the engrave request; the
 * server's equipment reply closes the pop-up and goes to the confirm callback, while buying magic
 * opens a modal whose close redraws with fresh resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Commands;
using ItemBox = Quavibex.Models.ItemBox;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// 加工確認ポップアップ.
	/// </summary>
	public class SmithyEngraveMagicConfirmationPopUp : ViewBase
	{
		/// <summary>通信種類.</summary>
		private enum eRequestType
		{
			/// <summary>
			/// GetNeedMqgic sends the needed resources and reads back need_magic; SetRune performs
			/// the engraving and returns the updated equipment.
			/// </summary>
			GetNeedMqgic,	// 必要魔力取得処理.
			SetRune			// ルーン加工.
		}

		/// <summary>
		/// Callback shape for delivering the equipment the server returns after engraving.
		/// </summary>
		public delegate void OnConfirmEvent(Models.Equipments equipment);

		public delegate void OnCloseEvent();

		/// <summary>
		/// Filled by whoever opens the pop-up; needResource must be non-null because its four
		/// amounts are read during load, and setRunes must be non-null before confirm is pressed.
		/// </summary>
		public class Context : ViewContext
		{
			/// <summary>ルーン加工確認時イベント.</summary>
			public SmithyEngraveConfirmationPopUp.OnConfirmEvent onConfirmEvent;

			/// <summary>閉じる時イベント.</summary>
			public SmithyEngraveConfirmationPopUp.OnCloseEvent onCloseEvent;

			/// <summary>装備.</summary>
			public Models.Equipments equipment;

			/// <summary>セットするルーンリスト.</summary>
			public List<ItemBox> setRunes;

			/// <summary>必要リソース.</summary>
			public SmithyEngraveResourceField.NeedResource needResource;
		}

		/// <summary>不足リソース.</summary>
		[SerializeField]
		private Text shortageResource1Text;

		/// <summary>
		/// Shortage labels for resources 2 to 4; like resource 1, each shows need minus held,
		/// floored at zero.
		/// </summary>
		[SerializeField]
		private Text shortageResource2Text;

		[SerializeField]
		private Text shortageResource3Text;

		[SerializeField]
		private Text shortageResource4Text;

		/// <summary>確認ボタン.</summary>
		[SerializeField]
		private Button confirmButton;

		/// <summary>魔力購入ボタン.</summary>
		[SerializeField]
		private Button buyButton;

		/// <summary>閉じるボタン.</summary>
		[SerializeField]
		private Button closeButton;

		/// <summary>補填魔力テキスト.</summary>
		[SerializeField]
		private Text needMagicText;

		/// <summary>現在の魔力テキスト.</summary>
		[SerializeField]
		private Text beforeMagicText;

		/// <summary>消費後の魔力テキスト.</summary>
		[SerializeField]
		private Text afterMagicText;

		/// <summary>使用プレミアムアイテム.</summary>
		[SerializeField]
		private SmithyUseItemField useItemField;

		/// <summary>矢印演出用Lwfプレイヤー.</summary>
		[SerializeField]
		private UILWFPlayer arrowLwf;

		/// <summary>装備.</summary>
		private Equipments equipment;

		/// <summary>ルーンリスト.</summary>
		private List<ItemBox> setRunes;

		/// <summary>ユーザリソース.</summary>
		private UserResource userResource;

		/// <summary>不足魔力.</summary>
		private int needMagic;

		/// <summary>コンテキスト.</summary>
		private Context context;

		/// <summary>必要リソース.</summary>
		private SmithyEngraveResourceField.NeedResource needResource;

		/// <summary>
		/// 初期化.
		/// </summary>
		public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
		{
			// The context must carry the data before load; later methods use these copies, and
			// only the callbacks are read from the context itself.
			context = viewLoadEvent.GetContext<Context>();
			needResource = context.needResource;
			setRunes = context.setRunes;
			equipment = context.equipment;
			// Held resources are captured here and re-read only after the magic purchase modal
			// closes.
			userResource = SingletonComponent<UserService>.Instance.resource;

			closeButton.OnClickAsObservable ().Subscribe (_=> { OnCloseClick(); });
			confirmButton.OnClickAsObservable ().Subscribe (_=> { OnConfirmClick(); });
			buyButton.OnClickAsObservable ().Subscribe (_=> { OnBuyClick(); });

			// Estimate request body: one dictionary keyed resource_1 to resource_4 with the needed
			// amounts, wrapped as the first list element that CallRequest reads as param[0].
			Dictionary<string, int> resourceObject = new Dictionary<string, int> ();
			resourceObject.Add ("resource_1", needResource.resource1);
			resourceObject.Add ("resource_2", needResource.resource2);
			resourceObject.Add ("resource_3", needResource.resource3);
			resourceObject.Add ("resource_4", needResource.resource4);

			ArrayList arrayList = new ArrayList ();
			arrayList.Add (resourceObject);

			// Waiting here guarantees needMagic is filled before Setup draws it; if the reply has
			// no result, needMagic stays 0 and confirm is enabled whenever held magic is not
			// negative.
			yield return StartCoroutine (CallRequest (eRequestType.GetNeedMqgic, arrayList));

			Setup ();
		}

		public void Setup()
		{
			arrowLwf.Load( OnLoadLwfArrorPlayer );
			SetField ();
		}

		/// <summary>
		/// 表示.
		/// </summary>
		protected void SetField()
		{
			// Also called after a purchase, so every label is rewritten from the current
			// userResource and needMagic.
			useItemField.Setup ();
			SetResource (shortageResource1Text, needResource.resource1, userResource.resource1);
			SetResource (shortageResource2Text, needResource.resource2, userResource.resource2);
			SetResource (shortageResource3Text, needResource.resource3, userResource.resource3);
			SetResource (shortageResource4Text, needResource.resource4, userResource.resource4);
			needMagicText.text =  needMagic.ToString();

			// Example: 120 magic held and 30 needed shows "120(-30)", with the deduction in red
			// rich text.
			beforeMagicText.text =  string.Format("{0}(<color=red>-{1}</color>)", userResource.magic.ToString(), needMagic.ToString());

			// Example: 120 held and 30 needed enables confirm and shows 90 in yellow; 20 held
			// shows the red shortage message and disables confirm.
			if (userResource.magic >= needMagic) {
				confirmButton.interactable = true;
				afterMagicText.color = Color.yellow;
				afterMagicText.text =  (userResource.magic - needMagic).ToString();
			} else {
				confirmButton.interactable = false;
				afterMagicText.color = Color.red;
				afterMagicText.text = "不足しています";
			}
		}

		private void SetResource(Text text, long needResource, long haveResource) {
			// Example: need 5 with 8 held gives -3, displayed as 0; need 8 with 5 held displays 3.
			long shortageResource = needResource - haveResource;
			text.text = (0 > shortageResource) ? "0" : shortageResource.ToString();
		}

		/// <summary>
		/// 通信.
		/// </summary>
		private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			// Each call takes a response object from the service and reads its result once
			// CallWait has finished.
			RpcService rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response response = rpc.ObtainResponse();

			switch (type)
			{
			case eRequestType.GetNeedMqgic:
				// param[0] is the resource dictionary built in OnViewDidLoad.
				yield return rpc.CallWait( Commands.Facility.EstimateMagic(param[0]), response );
				break;
			case eRequestType.SetRune:
				// The parameter order is fixed by RequestSetRune: equipment sequence id, rune id,
				// then the resource dictionary, with the current needMagic passed as the magic to
				// spend.
				yield return rpc.CallWait(Commands.Facility.SetRuneMagic(param [0].ToString(), param [1].ToString(), param[2], needMagic), response);
				break;			
			}

			// A null result skips parsing, so neither needMagic nor the equipment changes and the
			// pop-up stays open.
			if (null != response.result) {
				AnalysisJson (response.result, type);
			}
		}

		/// <summary>
		/// Jsonデータ解析.
		/// </summary>
		private void AnalysisJson(JsonObject jsonObj, eRequestType type)
		{
			switch (type)
			{
			case eRequestType.GetNeedMqgic:
				// If the key is missing the value falls back to 0, and the pop-up then asks for no
				// magic.
				needMagic = (int)jsonObj.dictionary.GetValue("need_magic", 0);
				break;
			case eRequestType.SetRune:
				// The reply is parsed as the updated equipment; the view is removed first, and the
				// listener, if any, then receives that equipment.
				equipment = new Equipments (jsonObj.dictionary);
				RemoveSelf ();
				if (null == context.onConfirmEvent) {
					return;
				}
				context.onConfirmEvent (equipment);
				break;
			}
		}

		private void RequestSetRune() {
			// With no chosen runes nothing is sent and the pop-up stays open.
			if (0 >= setRunes.Count) {
				return;
			}

			// Only the first chosen rune is sent, whatever the length of the list.
			string runeId = setRunes [0].itemId.ToString();
			Dictionary<string, int> resource = new Dictionary<string, int> ();
			resource.Add ("resource_1", needResource.resource1);
			resource.Add ("resource_2", needResource.resource2);
			resource.Add ("resource_3", needResource.resource3);
			resource.Add ("resource_4", needResource.resource4);
			// Unlike the estimate body, this one also carries the money cost under "money".
			resource.Add ("money", needResource.quantity);

			ArrayList arrayList = new ArrayList ();
			arrayList.Add (equipment.equipmentSeqId);
			arrayList.Add (runeId);
			arrayList.Add (resource);
			StartCoroutine (CallRequest (eRequestType.SetRune, arrayList));
		}

		/// <summary>
		/// 確認ボタン時.
		/// </summary>
		private void OnConfirmClick()
		{
			RequestSetRune ();
		}

		/// <summary>
		/// 魔力購入ボタン時.
		/// </summary>
		protected void OnBuyClick()
		{
			// The purchase modal gets only a close callback, which re-reads resources so confirm
			// can become enabled.
			MagicView.Context context = new MagicView.Context();
			context.onCloseEvent += OnBuyCloseClick;
			SingletonComponent<ViewService>.Instance.AddModalView( context );
		}

		/// <summary>
		/// 閉じるボタン時.
		/// </summary>
		protected void OnCloseClick()
		{
			// The view is removed whether or not a close listener was supplied.
			RemoveSelf ();
			if (null == context.onCloseEvent) {
				return;
			}
			context.onCloseEvent ();
		}

		/// <summary>
		/// 補給魔力購入ボタン時.
		/// </summary>
		private void OnBuyCloseClick()
		{
			// Magic may have changed through the purchase, so the user resource is fetched again;
			// needMagic is not re-estimated.
			userResource = SingletonComponent<UserService>.Instance.resource;
			SetField ();
		}

		/// <summary>
		/// 補償確認ボタン時.
		/// </summary>
		private void OnCompensationConfirmClick()
		{
			// Sends the engrave request and redraws at once, without waiting for the reply.
			RequestSetRune();
			SetField();
		}

		/// <summary>
		/// 補償閉じるボタン時.
		/// </summary>
		private void OnCompensationCloseClick()
		{
		}

		/// <summary>
		/// 魔法陣LWF読み込み時.
		/// </summary>
		private void OnLoadLwfArrorPlayer( LWF.Movie movie )
		{
		}
	}
}
