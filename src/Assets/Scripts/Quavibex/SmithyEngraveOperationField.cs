/*
 * An operation panel for engraving runes into a selected equipment: it shows the equipment's name,
 * description and level, hosts a rune slot field and a cost field, and gates the confirm button.
 * Setup resets state and hides the cost field. The rune field's select button opens a rune-choice
 * modal; confirming there puts the chosen rune on the selected slot and asks the server for
 * per-slot costs. The reply is summed over the slots holding a newly chosen rune and shown in the
 * cost field, and confirm is enabled only when such a slot exists and money suffices. Confirm
 * hands the equipment, chosen runes, cost and resource check to the listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;
using Quavibex.Commands;
using ItemBox = Quavibex.Models.ItemBox;

namespace Quavibex
{
	/// <summary>
	/// 加工種類操作フィールド.
	/// </summary>
	public class SmithyEngraveOperationField : MonoBehaviour
	{
		/// <summary>通信種類.</summary>
		private enum eRequestType
		{
			GetRuneResource,// ルーン必要リソース取得.
		}

		/// <summary>確認ボタン.</summary>
		[SerializeField]
		private Button confirmButton;

		/// <summary>アイコン<装備レベル>.</summary>
		[SerializeField]
		private EquipmentLevelIcon equipmentLevelIcon;

		/// <summary>ルーンアイコン.</summary>
		[SerializeField]
		private Image runeImage;	

		/// <summary>ルーン名テキスト.</summary>
		[SerializeField]
		private Text runeNameText;

		/// <summary>ルーン説明テキスト.</summary>
		[SerializeField]
		private Text runeDescriptionText;

		/// <summary>属性オブジェクト.</summary>
		[SerializeField]
		private GameObject attributeObject;

		/// <summary>属性プレハブ.</summary>
		[SerializeField]
		private AttributeIcon attributePrefab;

		/// <summary>属性アイコン.</summary>
		private AttributeIcon attributeIcon;

		/// <summary>ルーンフィールド.</summary>
		[SerializeField]
		private SmithyEngraveRuneField runeField;

		/// <summary>リソースフィールド.</summary>
		[SerializeField]
		private SmithyEngraveResourceField resourceField;

		/// <summary>属性リスト.</summary>
		private long[] attributeList;

		/// <summary>装備.</summary>
		private Equipments equipment;

		/// <summary>ルーンセールリスト.</summary>
		private List<ItemBox> runes = null;

		/// <summary>ルーン付与のリソース場.</summary>
		private SmithyEngraveResourceField.NeedResource needResource;

		/// <summary>
		/// 確認ボタン時イベント.
		/// </summary>
		public event System.Action<Equipments, List<ItemBox>, SmithyEngraveResourceField.NeedResource, bool> onClickConfirmEvent;

		/// <summary>
		/// 購入ボタン時イベント.
		/// </summary>
		public event System.Action onClickBuyEvent;

		/// <summary>
		/// 初期化.
		/// </summary>
		void Awake()
		{
			// An empty cost object here means confirm reports a zero cost before any server reply.
			needResource = new SmithyEngraveResourceField.NeedResource ();
			runes = null;

			confirmButton.OnClickAsObservable ().Subscribe (_=> { OnConfirmClick(); });

			// Subscribed once; each select click from the rune field opens the choice modal.
			runeField.onClickRuneSelectEvent += OnRuneSelectClick;
		}

		/// <summary>
		/// 表示.
		/// </summary>
		public void Setup(Equipments equipment)
		{
			// Cleared on each setup, so the list given to the choice modal starts null for new
			// equipment until that modal returns one.
			runes = null;
			this.equipment = equipment;

			// The cost field stays hidden until a cost reply arrives.
			resourceField.gameObject.SetActive (false);

			// 装備情報がない場合.
			if (null == this.equipment) {
				// With no equipment, only the button is disabled; the active state and labels are
				// left unchanged.
				confirmButton.interactable = false;
				return;
			}
				
			gameObject.SetActive (true);

			runeImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(this.equipment.iconId), BundleCacheLevel.MIN);
			SetField ();			
			// Runs after SetField has rebuilt the slots; no fresh slot holds a chosen rune yet, so
			// the button ends up disabled here.
			CheckButton ();
		}

		private void CheckButton() {
			List<int> indexs = runeField.GetRuneIndexList ();
			// The button needs at least one slot with a newly chosen rune and enough money; the
			// resource check is not part of this gate and is only reported on confirm.
			if (0 < indexs.Count) {
				bool isButton = resourceField.CheckMoney();
				confirmButton.interactable = isButton;
			} else {
				confirmButton.interactable = false;
			}
		}

		/// <summary>
		/// 非表示.
		/// </summary>
		public void SetHidden()
		{
			gameObject.SetActive (false);
		}

		/// <summary>
		/// 表示装備情報.
		/// </summary>
		private void SetField()
		{
			runeNameText.text = equipment.equipmentName;
			runeDescriptionText.text = equipment.description;

			// A level of 0 or below hides the level icon.
			if (0 >= equipment.equipmentLevel) {
				equipmentLevelIcon.gameObject.SetActive (false);
			} else {
				equipmentLevelIcon.gameObject.SetActive (true);
				equipmentLevelIcon.ChangeTexture (equipment.equipmentLevel.ToString ());
			}

			// 属性
			SetAttribute();
			// ルーン
			runeField.Setup (equipment);
		}

		/// <summary>
		/// 属性.
		/// </summary>
		public void SetAttribute()
		{
		}

		/// <summary>
		/// 通信.
		/// </summary>
		private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			RpcService rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response response = rpc.ObtainResponse();

			switch (type)
			{
			case eRequestType.GetRuneResource:
				yield return rpc.CallWait( Commands.Facility.GetRunesResource(equipment.equipmentSeqId), response );
				break;
			}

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
			case eRequestType.GetRuneResource:
				// Costs are summed by position in the chosen-slot list, not by slot number: with
				// two chosen slots and a three-element reply, elements 0 and 1 are added; when the
				// reply is shorter than the list, the extra slots add nothing.
				List<int> indexs = runeField.GetRuneIndexList ();
				needResource = new SmithyEngraveResourceField.NeedResource ();
				JsonCollection collection;
				collection = jsonObj.collection;
				// A reply without a collection leaves all costs at zero, which still shows the
				// field and passes the money check.
				if (null != collection) {
					for (int i = 0; i < indexs.Count; ++i) {
						if (collection.Count <= i) {
							continue;
						}
						needResource.quantity += (int)collection [i].dictionary.GetValue("need_money", 0);
						needResource.resource1 += (int)collection [i].dictionary.GetValue("need_resource_1", 0);
						needResource.resource2 += (int)collection [i].dictionary.GetValue("need_resource_2", 0);
						needResource.resource3 += (int)collection [i].dictionary.GetValue("need_resource_3", 0);
						needResource.resource4 += (int)collection [i].dictionary.GetValue("need_resource_4", 0);
					}
				}
				resourceField.gameObject.SetActive (true);
				resourceField.SetField (needResource);
				// Rechecked here because the money flag changes only inside SetField.
				CheckButton ();
				break;
			}
		}

		/// <summary>
		/// 確認ボタン時.
		/// </summary>
		private void OnConfirmClick()
		{
			// Without a listener nothing is gathered.
			if (null == onClickConfirmEvent) {
				return;
			}
			// Runes are read from the slots at click time, not from the runes list kept for the
			// choice modal.
			List<ItemBox> runes = runeField.GetRuneDataList ();
			bool isResource = resourceField.CheckResource ();
			onClickConfirmEvent (equipment, runes, needResource, isResource);
		}

		/// <summary>
		/// ルーン選択ボタン時.
		/// </summary>
		private void OnRuneSelectClick( ItemBox item )
		{
			// If the slot already holds a chosen rune, it goes back into the modal's list: as a
			// new entry when its item id is absent, otherwise as one more quantity on the matching
			// entry; with runes null this step is skipped.
			if (null != runes &&
				null != item) {
				ItemBox findItem = runes.Find (i => i.itemId == item.itemId);
				if (null == findItem) {
					runes.Add (item);
				} else {
					findItem.quantity += 1;
				}
			}

			SmithyRuneSelectPopUp.Context context = new SmithyRuneSelectPopUp.Context();
			context.onCloseEvent += OnRuneSelectCloseClick;
			context.onConfirmEvent += OnRuneSelectConfirmClick;
			// The modal receives this same list object, which may be null.
			context.runes = runes;
			SingletonComponent<ViewService>.Instance.AddModalView( context );
		}

		/// <summary>
		/// ルーン選択確認時.
		/// </summary>
		private void OnRuneSelectConfirmClick( List<ItemBox> runes, ItemBox rune )
		{
			// Keeps the modal's list so that a later reopen can return a replaced rune to it.
			this.runes = runes;
			runeField.SetRuneSelect (rune);

			// Costs are requested after every choice, since they depend on which slots hold chosen
			// runes.
			StartCoroutine (CallRequest(eRequestType.GetRuneResource, null));
		}

		/// <summary>
		/// ルーン選択閉じる時.
		/// </summary>
		private void OnRuneSelectCloseClick()
		{
		}
	}
}
