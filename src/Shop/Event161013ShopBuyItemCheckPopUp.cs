/*
 * Shows a modal that confirms a purchase. On load it reads the shop entry, price and chosen count
 * from its Context, wires the two buttons, then fills the labels, total cost, category icon and
 * item image through Setup. The count comes from Context.itemNum, or from price.quantity when
 * itemNum is left at -1. Each button removes the popup first and then calls the matching Context
 * callback if one was given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Quavibex.Models;
using UniRx;

///<summary>
///購入確認ポップアップ
///</summary>
namespace Quavibex
{
public class Event161013ShopBuyItemCheckPopUp : ViewBase
{
	#region public variable
	public delegate void OnChangeEvent();
	public delegate void OnCancelEvent();

	/// <summary>
	/// Filled by the caller before the view is added; itemNum keeps -1 to mean no count was chosen.
	/// </summary>
	public class Context : ViewContext
	{	
		public EventShopBuyItemCheckPopUp.OnChangeEvent onChangeEvent;	
		public EventShopBuyItemCheckPopUp.OnCancelEvent onCancelEvent;
		public Shop shop;
		public Shop.Price price;
		public int itemNum = -1;
	}
	#endregion

	#region private variable
	//イメージ画像
	[SerializeField]
	private UnityEngine.UI.Image itemImage;
	//変えるボタン
	[SerializeField]
	private UnityEngine.UI.Button changeButton;
	//やめるボタン
	[SerializeField]
	private UnityEngine.UI.Button cancelButton;
	//品名テキスト
	[SerializeField]
	private UnityEngine.UI.Text itemNameText;
	//品名説明テキスト
	[SerializeField]
	private UnityEngine.UI.Text itemDescriptionText;
	//品数テキスト
	[SerializeField]
	private UnityEngine.UI.Text itemCountText;
	//モナコイン
	[SerializeField]
	private UnityEngine.UI.Text needMoneyText;
	//カテゴリーアイコン
	[SerializeField]
	private CategoryIcon categoryIconPrefab;
	[SerializeField]
	private GameObject categoryIconObject;

	private int itemNum;

	private Shop shop;
	private Shop.Price price;
	private Context context;
	#endregion


	#region Monobehaviour functions
	public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
	{
		this.context = viewLoadEvent.GetContext<Context>();
		this.shop = context.shop;
		this.price = context.price;
		// Example: itemNum 3 gives 3, while the default -1 falls back to price.quantity, such as
		// 10.
		this.itemNum = context.itemNum > -1 ? context.itemNum : this.price.quantity;
		changeButton
			.OnClickAsObservable()
				.Subscribe(_ => {
					OnChangeClick ();
				});

		cancelButton
			.OnClickAsObservable()
				.Subscribe(_ => {
					OnCancelClick ();
				});

		// Setup reads shop, price and itemNum, so it has to run after they are copied from the
		// context above.
		Setup ();
		yield break;
	}
	#endregion

	#region public function
	public void Setup()
	{
		this.itemNameText.text = this.shop.name;
		this.itemDescriptionText.text = this.shop.description;
		// Shows shop.priceValue next to itemNum, so 40 and 3 give "40 × 3個".
		this.itemCountText.text = string.Format("{0} × {1}個", this.shop.priceValue.ToString(), this.itemNum.ToString());

		// Tests the raw context value, not itemNum. A positive count multiplies, e.g. 30 × 3 = 90,
		// while -1 or 0 shows just price.priceValue.
		if(0 < context.itemNum)
		{
			this.needMoneyText.text = (this.price.priceValue * this.itemNum).ToString();
		}
		else
		{
			this.needMoneyText.text = this.price.priceValue.ToString();
		}

		// Each Setup call instantiates a new icon under categoryIconObject.
		var categoryIcon = Instantiate (categoryIconPrefab);
		categoryIcon.transform.SetParent (categoryIconObject.transform, false);
		// Types 2 and 9 load the equipment icon path and the other listed types load the item icon
		// path. A type outside 1–10 leaves the icon untextured and the sprite unchanged, and
		// long.Parse throws if iconId is not a whole number.
		switch(shop.type)
		{
		case 1:
			categoryIcon.ChangeTexture ("category01");
			//イメージ画像
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
			break;
		case 2:
			categoryIcon.ChangeTexture ("category02");
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)));		
			break;
		case 3:
			categoryIcon.ChangeTexture ("category03");
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
			break;
		case 4:
			categoryIcon.ChangeTexture ("category04");
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
			break;
		case 5:
			categoryIcon.ChangeTexture ("category05");
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
			break;
		case 6:
			categoryIcon.ChangeTexture ("category06");
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
			break;
		case 7:
			categoryIcon.ChangeTexture ("category07");
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
			break;
		case 8:
			categoryIcon.ChangeTexture ("category08");
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
			break;
		case 9:
			categoryIcon.ChangeTexture ("category09");
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetEquipmentIconPath(long.Parse(shop.iconId)));		
			break;
		case 10:
			categoryIcon.ChangeTexture ("category10");
			itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(shop.iconId)));		
			break;
		}
	}

	#endregion

	#region private function
	/// <summary>
	/// 変えるボタンがクリックされたとき
	/// </summary>
	void OnChangeClick()
	{
		// The popup is removed before the callback runs; with no callback the click only closes
		// it.
		this.RemoveSelf();

		if(context.onChangeEvent == null){ return; }

		context.onChangeEvent();
	}
	/// <summary>
	/// やめるボタンがクリックされたとき
	/// </summary>
	void OnCancelClick()
	{
		// Same order as the change button: remove first, then call the optional cancel callback.
		this.RemoveSelf();

		if(context.onCancelEvent == null){ return; }
		
		context.onCancelEvent();
	}
	#endregion

}
}
