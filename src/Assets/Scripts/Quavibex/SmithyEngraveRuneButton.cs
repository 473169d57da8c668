/*
 * A single rune slot button that shows either the rune already engraved in its slot or a rune
 * newly chosen for it, and tracks a selection highlight. Setup stores the engraved rune and the
 * slot index, and UpdateRune stores the chosen item and swaps the icon. The getters expose both
 * runes and the index to the slot field. Pointer enter and exit flip a hover flag only while the
 * slot is not selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// 加工言語選択ボタン.
	/// </summary>
	public class SmithyEngraveRuneButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		/// <summary>押下ボタン.</summary>
		[SerializeField]
		private Button runeButton;

		/// <summary>言語画像.</summary>
		[SerializeField]
		private Image runeImage;

		/// <summary>選択画像.</summary>
		[SerializeField]
		private Image selectImage;

		/// <summary>言語データ.</summary>
		private Rune rune;

		/// <summary>更新用言語データ.</summary>
		private ItemBox updateRune;

		/// <summary>インデックス.</summary>
		private int index;

		/// <summary>選択中.</summary>
		private bool isSelect;

		/// <summary>押下判定.</summary>
		private bool isOverButton;

		/// <summary>
		/// 押下時イベント.
		/// </summary>
		public event System.Action<Rune, int, bool> onClickRuneEvent;

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Awake()
		{
			isSelect = false;
			isOverButton = false;
			updateRune = null;
		}

		/// <summary>
		/// 表示.
		/// </summary>
		public void Setup( Rune rune, int index )
		{
			this.rune = rune;
			this.index = index;
			// An empty slot hides the icon but keeps its index, so the field can still select it.
			if (null == this.rune) {
				runeImage.gameObject.SetActive (false);
				return;
			}
			runeImage.gameObject.SetActive (true);
			// The engraved rune's icon id is a string parsed with int.Parse, which throws on a
			// non-numeric id.
			runeImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetRuneIconPath(int.Parse(this.rune.iconId)), BundleCacheLevel.MIN);
		}

		/// <summary>
		/// 表示更新.
		/// </summary>
		public void UpdateRune( ItemBox rune )
		{
			// Null clears the chosen rune and hides the icon, even when an engraved rune was
			// showing.
			if (null == rune) {
				this.updateRune = null;
				runeImage.gameObject.SetActive (false);
				return;
			}
			this.updateRune = rune;
			runeImage.gameObject.SetActive (true);
			// Chosen items parse their icon id as long rather than int.
			runeImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetRuneIconPath(long.Parse(this.updateRune.iconId)), BundleCacheLevel.MIN);
		}

		/// <summary>
		/// 更新用言語データ取得.
		/// </summary>
		public ItemBox GetUpdateRune()
		{
			return updateRune;
		}

		/// <summary>
		/// 言語データ取得.
		/// </summary>
		public Rune GetRune()
		{
			return rune;
		}

		/// <summary>
		/// 選択ボタン.
		/// </summary>
		public void SetSelectButton()
		{
			// A repeated call leaves the state and the highlight unchanged.
			if (isSelect) {
				return;
			}
			isSelect = true;
			selectImage.gameObject.SetActive (true);
		}

		/// <summary>
		/// 選択解除ボタン.
		/// </summary>
		public void SetUnSelectButton()
		{
			if (!isSelect) {
				return;
			}
			isSelect = false;
			selectImage.gameObject.SetActive (false);
		}

		/// <summary>
		/// インデックス取得.
		/// </summary>
		public int GetIndex()
		{
			return index;
		}

		/// <summary>
		/// 言語ボタン押下時.
		/// </summary>
		private void OnRuneClick()
		{
			if (null == onClickRuneEvent) {
				return;
			}
			// Passes the current selection state, so the field can decide whether to deselect or
			// select.
			onClickRuneEvent (rune, index, isSelect);
		}

		/// <summary>
		/// カーソルが内部へ移動時.
		/// </summary>		
		public void OnPointerEnter( PointerEventData eventData )
		{
			// Hover changes are ignored while selected, so the flag keeps whatever value it had
			// before selection.
			if (isSelect) {
				return;
			}
			if (isOverButton) {
				return;
			}
			isOverButton = true;
		}

		/// <summary>
		/// カーソルが外部へ移動時.
		/// </summary>
		public void OnPointerExit( PointerEventData eventData )
		{
			if (isSelect) {
				return;
			}
			if (!isOverButton) {
				return;
			}
			isOverButton = false;
		}
	}
}
