/*
 * Fills one shop entry for a magic product. Setup stores the model and runs UpdateResource, which
 * rebuilds the title, sets the price text, and waits for the product image to download. It then
 * adds a sale badge when saleType is positive. The change button raises onClickChangeEvent with
 * the stored model, so Setup should run before any click.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using System;
using UniRx;

namespace Quavibex
{
	public class MagicBuyItemField : MonoBehaviour
	{
		public static class Constants
		{
			public const int SaleTypeFirst = 1;

			public const int SaleTypeTime = 2;

			public const string IdResource1 = "61010001";

			public const string IdResource2 = "61020001";

			public const string IdResource3 = "61030001";

			public const string IdResource4 = "61040001";

			public const string IdResource5 = "62020001";

			public const string IdResource6 = "62010001";

			public static readonly string[] ResourceKey = new string[6] { "resource01", "resource02", "resource03", "resource04", "resource05", "resource06" };
		}

		[SerializeField]
		private Image backGroundImage;

		[SerializeField]
		private Image itemImage;

		[SerializeField]
		private GameObject saleObject;

		[SerializeField]
		private SaleIcon salePrefab;

		[SerializeField]
		private SaleIcon saleSpPrefab;

		[SerializeField]
		private Text needPoint;

		[SerializeField]
		private Button changeButton;

		[SerializeField]
		private GameObject titleObject;

		[SerializeField]
		private MagicTitleSale titleSalePrefab;

		[SerializeField]
		private MagicTitleDefault titleDefaultPrefab;

		[SerializeField]
		private Sprite backGroundFirst;

		[SerializeField]
		private Sprite backGroundTimeSale;

		private Magic magic;

		/// <summary>
		/// Called with the current Magic when the change button is pressed.
		/// </summary>
		public event Action<Magic> onClickChangeEvent;

		public void Awake()
		{
			changeButton.OnClickAsObservable().Subscribe((UniRx.Unit _) => onChangeClick());
		}

		/// <summary>
		/// Can be yielded inside a coroutine, so the caller resumes only after the external image
		/// has loaded.
		/// </summary>
		public IEnumerator Setup(Magic magic)
		{
			this.magic = magic;
			yield return UpdateResource();
		}

		/// <summary>
		/// Old title children are destroyed before the new one is added, and Destroy takes effect
		/// at the end of the frame.
		/// </summary>
		public IEnumerator UpdateResource()
		{
			foreach (Transform item in titleObject.transform)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
			if (magic.bargain)
			{
				MagicTitleSale magicTitleSale = UnityEngine.Object.Instantiate(titleSalePrefab);
				magicTitleSale.transform.SetParent(titleObject.transform, false);
				magicTitleSale.Setup(magic);
				// The background changes only for bargain entries with iconType 1 or 2. Other
				// entries keep the sprite already set.
				if (magic.iconType == 1)
				{
					backGroundImage.sprite = backGroundFirst;
				}
				else if (magic.iconType == 2)
				{
					backGroundImage.sprite = backGroundTimeSale;
				}
			}
			else
			{
				MagicTitleDefault magicTitleDefault = UnityEngine.Object.Instantiate(titleDefaultPrefab);
				magicTitleDefault.transform.SetParent(titleObject.transform, false);
				magicTitleDefault.Setup(magic);
			}
			string _usePoinstText = string.Empty;
			// IsSP chooses a yen-prefixed price. Otherwise the price gets a fixed suffix, so a
			// price of 480 becomes "¥480" or "480" followed by that suffix.
			if (ConfigService.Instance.General.IsSP())
			{
				_usePoinstText = string.Format("¥{0}", magic.price);
			}
			else
			{
				_usePoinstText = string.Format("{0}ポイント", magic.price);
			}
			needPoint.text = _usePoinstText;
			yield return SingletonComponent<AssetBundleService>.Instance.LoadExternalAsync(magic.gameImageUrl, delegate(Texture2D texture)
			{
				// The sprite covers the whole downloaded texture, with its pivot at the centre.
				itemImage.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one * 0.5f);
			});
			SaleIcon _salePrefab = salePrefab;
			// saleType must be a numeric string. The sale container is cleared only on this
			// branch, so a value of 0 or less leaves any earlier badge in place.
			if (int.Parse(magic.saleType) > 0)
			{
				foreach (Transform item2 in saleObject.transform)
				{
					UnityEngine.Object.Destroy(item2.gameObject);
				}
				SaleIcon saleIcon = UnityEngine.Object.Instantiate(_salePrefab);
				saleIcon.transform.SetParent(saleObject.transform, false);
				saleIcon.ChangeTexture(magic.saleType);
			}
		}

		private void onChangeClick()
		{
			if (onClickChangeEvent != null)
			{
				onClickChangeEvent(magic);
			}
		}
	}
}
