/*
 * A row of rune slot buttons for one equipment, plus a select button that starts choosing a rune.
 * Setup builds one button per slot from the equipment's engraved runes, preselects the last slot
 * when it is empty and enables the select button only in that case. Clicking a slot toggles it as
 * the single selection, enabling select only for an empty slot. A chosen rune is stored on the
 * selected slot's button, and the query methods gather the indices and items of the slots that
 * hold one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// 加工言語フィールド.
	/// </summary>
	public class SmithyEngraveRuneField : MonoBehaviour
	{
		/// <summary>言語プレハブ.</summary>
		[SerializeField]
		private SmithyEngraveRuneButton runePrefab;

		/// <summary>コンテンツオブジェクト.</summary>
		[SerializeField]
		private GameObject runeContent;

		/// <summary>言語選択ボタン.</summary>
		[SerializeField]
		private Button runeSelectButton;

		/// <summary>言語ボタンリスト.</summary>
		private List<SmithyEngraveRuneButton> runeList;

		/// <summary>装備.</summary>
		private Equipments equipment;

		/// <summary>選択番号.</summary>
		private int selectIndex;

		/// <summary>
		/// 言語選択ボタン押下時イベント.
		/// </summary>
		public event System.Action<ItemBox> onClickRuneSelectEvent;

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Awake()
		{
			// -1 means no slot is selected.
			selectIndex = -1;
			if (null != runeSelectButton) {
				runeSelectButton.OnClickAsObservable ().Subscribe (_=> { OnRuneSelectClick(); });
			}
		}

		/// <summary>
		/// 表示.
		/// </summary>
		public void Setup(Equipments equipment)
		{
			this.equipment = equipment;
			selectIndex = -1;
			bool isButton = false;
			if (0 < this.equipment.slotCount) {
				// Only the last slot is checked: with slotCount 3 and two engraved runes the list
				// is too short, so rune is null and slot 2 is preselected; with a third rune
				// present, select stays disabled.
				Rune rune = (this.equipment.runeList.Count >= this.equipment.slotCount) ? this.equipment.runeList[this.equipment.slotCount - 1] : null;
				if (null == rune) {
					isButton = true;
					selectIndex = this.equipment.slotCount - 1;
				} else {
					isButton = false;
				}
			} else {
				isButton = false;
			}
			if (null != runeSelectButton) {
				runeSelectButton.interactable = isButton;
			}

			SetField ();
		}

		/// <summary>
		/// 表示.
		/// </summary>
		private void SetField()
		{
			// Old buttons are destroyed through the content's children and the list is rebuilt
			// from scratch, so list positions match slot numbers.
			DestroyRune ();

			runeList = new List<SmithyEngraveRuneButton> ();
			for (int i = 0; i < equipment.slotCount; ++i) {
				SmithyEngraveRuneButton rune = Instantiate (runePrefab);
				rune.transform.SetParent (runeContent.transform, false);
				// Slots beyond the engraved list get null and show no icon.
				Rune baseRune = ((equipment.runeList.Count > i) ? equipment.runeList [i] : null);
				rune.Setup (baseRune, i);
				rune.onClickRuneEvent += OnRuneClick;
				runeList.Add (rune);
			}
		}

		/// <summary>
		/// 言語削除.
		/// </summary>
		private void DestroyRune()
		{
			if (null == runeContent) {
				return;
			}
			foreach (Transform child in runeContent.transform) {		
				Destroy (child.gameObject);		
			}
		}

		/// <summary>
		/// ルーン選択結果表示.
		/// </summary>
		public void SetRuneSelect(ItemBox rune)
		{
			// Ignored when no slot is selected or the index is out of range.
			if (0 <= selectIndex &&
				runeList.Count > selectIndex) {
				runeList [selectIndex].UpdateRune (rune);
			}
		}

		public ItemBox GetRuneSelect()
		{
			ItemBox rune = null;
			if (0 <= selectIndex &&
				runeList.Count > selectIndex) {
				rune = runeList [selectIndex].GetUpdateRune ();
			}
			return rune;
		}

		/// <summary>
		/// インデックス.
		/// </summary>
		public int GetIndex()
		{
			return selectIndex;
		}

		/// <summary>
		/// インデックスリスト.
		/// </summary>
		public List<int> GetRuneIndexList()
		{
			// Only slots holding a chosen rune are counted, not engraved ones; for example, a
			// chosen rune only in slot 2 of three returns [2].
			List<int> indexs = new List<int> ();
			runeList.ForEach (i =>{
				if (null != i.GetUpdateRune()) {
					indexs.Add(i.GetIndex());
				}
			});
			return indexs;
		}

		/// <summary>
		/// 言語データリスト.
		/// </summary>
		public List<ItemBox> GetRuneDataList()
		{
			List<ItemBox> runes = new List<ItemBox> ();
			runeList.ForEach (i =>{
				ItemBox updateRune = i.GetUpdateRune();
				if (null != updateRune) {
					runes.Add(updateRune);
				}
			});
			return runes;
		}

		/// <summary>
		/// 言語選択ボタン押下時.
		/// </summary>
		private void OnRuneSelectClick()
		{
			ItemBox item = null;
			if (runeList.Count > selectIndex) {
				item = runeList [selectIndex].GetUpdateRune();
			}
			// The event carries the selected slot's current chosen item, or null, which the
			// listener can put back into the choice list.
			if (null == onClickRuneSelectEvent) {
				return;
			}
			onClickRuneSelectEvent (item);
		}

		/// <summary>
		/// 言語情報ボタン押下時.
		/// </summary>
		private void OnRuneClick( Rune rune, int index, bool isSelect )
		{
			// A click on the selected slot deselects it and disables select; a click on any other
			// slot moves the single selection there.
			if (isSelect) {
				runeList [selectIndex].SetUnSelectButton ();
				selectIndex = -1;
				if (null != runeSelectButton) {
					runeSelectButton.interactable = false;
				}
			} else {
				if (0 <= selectIndex) {
					runeList [selectIndex].SetUnSelectButton ();
				}
				selectIndex = index;
				runeList [selectIndex].SetSelectButton ();
				if (null != runeSelectButton) {
					// Select is enabled only for a slot without an engraved rune, so an engraved
					// slot cannot receive a new rune through this button.
					if (null == rune) {
						runeSelectButton.interactable = true;
					} else {
						runeSelectButton.interactable = false;
					}
				}
			}
		}
	}
}
