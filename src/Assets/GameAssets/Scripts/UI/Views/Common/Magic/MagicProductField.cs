/*
 * Shows one purchasable magic product with its count and point price. The buy button raises
 * onBuyEvent with the stored model and productType, which Setup supplies.
 */
using Quavibex.Models;
using UnityEngine.UI;
using UnityEngine;
using UniRx;
using System;

namespace Quavibex
{
	public class MagicProductField : MonoBehaviour
	{
		[SerializeField]
		private Text countText;

		[SerializeField]
		private Text needPointText;

		[SerializeField]
		private Button buyButton;

		private Magic magic;

		private int productType;

		public event Action<Magic, int> onBuyEvent;

		private void Awake()
		{
			buyButton.OnClickAsObservable().Subscribe((UniRx.Unit _) => {
				OnBuyButton();
			});
		}

		/// <summary>
		/// A null magic is still stored, but the texts are left unchanged, and a later buy passes
		/// null.
		/// </summary>
		public void Setup(Magic magic, int productType)
		{
			this.magic = magic;
			this.productType = productType;
			if (this.magic != null)
			{
				countText.text = this.magic.quantity + "個";
				needPointText.text = this.magic.price + "ポイント";
			}
		}

		private void OnBuyButton()
		{
			if (onBuyEvent != null)
			{
				onBuyEvent(magic, productType);
			}
		}
	}
}
