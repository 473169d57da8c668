/*
 * Fills one prize row. Type 1 shows the item icon and item name; any other type shows only the
 * magic name and leaves the icon unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;



namespace Quavibex
{
	/// <summary>
	/// オリクロの中身のアイテム用パーツ
	/// アイテム、魔法
	/// </summary>
	public class Event17010101ItemSet : MonoBehaviour
	{
		/// <summary> アイテムアイコン </summary>
		[SerializeField]private Image itemImage;
		/// <summary> アイテム名テキスト </summary>
		[SerializeField]private Text nameText;
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Setup(Event17010101Finish.Prize prize)
	{
		if(prize.type == 1L) {
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(prize.iconId), BundleCacheLevel.MIN, false);
			nameText.text = prize.itemName;
		}
		else {
			nameText.text = prize.magicName;
		}
		if(prize.quantity > 1) {
			// A quantity above 1 is appended to the name, so "Potion" with quantity 3 reads
			// "Potionx3"; a quantity of 1 adds nothing.
			nameText.text += "x" + prize.quantity;
		}
	}

	}
}
