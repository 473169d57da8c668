/*
 * Shows a card's small icon and, under the generation base, a newly instantiated generation badge
 * whose texture key is the card's generation number as text.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
	public class AllUnitSmallCardIcon : MonoBehaviour
	{
		[SerializeField]
		private Image cardImage;

		[SerializeField]
		private GameObject geneartionIconBase;

		[SerializeField]
		private GenerationIcon geneartionIconPrefab;



		public void Setup(Card card)
		{
			cardImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(card.cardId), BundleCacheLevel.MIN, false);

			// SetParent keeps the world transform, so position and scale are reset after parenting
			// to place the badge at the base's origin.
			var obj = Instantiate(geneartionIconPrefab) as GenerationIcon;
			obj.transform.SetParent(geneartionIconBase.transform);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.ChangeTexture(card.generation.ToString());
		}
	}
}
