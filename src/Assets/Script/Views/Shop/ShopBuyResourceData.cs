/*
 * One purchase option in a resource row. It shows the quantity and magic cost of a single
 * Shop.Price, enables its button only while the player's magic covers that cost, and passes the
 * price to onClickChangeEvent when clicked. ShopBuyResourceField holds three of these and
 * subscribes to each.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace Quavibex
{
	public class ShopBuyResourceData : MonoBehaviour
	{
		[SerializeField]
		private Text resourceCountText;

		[SerializeField]
		private Text needMagicText;

		[SerializeField]
		private Button changeButton;
		
		private Shop.Price price;
		
		private UserResource userResource;
		
		public event Action<Shop.Price> onClickChangeEvent;
		
		private enum eRequestType
		{
			/// <summary>商品全て取得用</summary>
			GET_ALL_PRODUCTS,
			/// <summary>商品生成用</summary>
			PRODUCE
		}

		private void Awake()
		{
			changeButton
			.OnClickAsObservable()
			.Subscribe(_ => { onChangeClick(); });
		}

		public void Setup(Shop.Price price)
		{
			this.userResource = UserService.Instance.resource;
			this.price = price;
			// A null price returns early, leaving the texts and button from any earlier call as
			// they were.
			if (this.price == null)
			{
				return;
			}

			resourceCountText.text = this.price.quantity.ToString() + "個";
			needMagicText.text = this.price.priceValue.ToString();

			// Only magic is compared; for example, magic 80 against a cost of 100 disables the
			// button and turns the cost red.
			if (userResource.magic >= this.price.priceValue)
			{
				changeButton.interactable = true;
				needMagicText.color = Color.white;
			}
			else
			{
				changeButton.interactable = false;
				needMagicText.color = Color.red;
			}
		}

		//--------------------------------------------------------------
		/// @name 交換ボタン押下時のイベント
		
		private void onChangeClick()
		{
			onClickChangeEvent.Invoke (price);
		}

		/// @endname
		//--------------------------------------------------------------
	}
}
