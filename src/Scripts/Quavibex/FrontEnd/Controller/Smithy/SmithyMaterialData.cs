/*
 * Shows one required crafting material as a row with its name, needed/owned counts and icon, and
 * records whether the player owns enough of it. The resource fields create one row per recipe
 * material and call Setup with its position. They then call CheckResource on each row to decide
 * whether crafting is possible.
 */
using UnityEngine;

using UnityEngine.UI;
using UniRx;

using Quavibex.Models;

namespace Quavibex
{
    public class SmithyMaterialData : MonoBehaviour
    {
		[SerializeField]
		Image materialImage;

        [SerializeField]
        Text materialNameText;

        [SerializeField]
        Text dataText;

		private Recipe.Material material;

        private bool isResource = false;

        private int materialIndex = 0;

        public void Setup(Recipe.Material material, int index)
        {
            this.material = material;
            this.materialIndex = index;

            materialNameText.text = this.material.materialName;

            string ownedStr = string.Empty;
            string ownedPlusStr = string.Empty;
            // Owned counts above 9999 are capped in the text: quantity 5 with 12345 owned shows
            // "5/9999+", while exactly 9999 owned shows "5/9999".
            if (this.material.owned <= 9999)
            {
                ownedStr = this.material.owned.ToString();
                ownedPlusStr = string.Empty;
            }
            else
            {
                ownedStr = "9999";
                ownedPlusStr = "+";
            }
            dataText.text = string.Format("{0}/{1}{2}",
                this.material.quantity.ToString(),
                ownedStr,
                ownedPlusStr);

            // Enough means owned >= quantity. For example, owned 3 and quantity 5 give s = -2, so
            // the row turns red and CheckResource returns false.
            int s = this.material.owned - this.material.quantity;
            if (s < 0)
            {
                this.isResource = false;
                dataText.color = Color.red;
            }
            else
            {
                this.isResource = true;
                dataText.color = Color.white;
            }

            // materialId must be numeric; otherwise long.Parse throws and the icon is not
            // assigned, although the texts and the resource flag above are already set.
            materialImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(long.Parse(this.material.materialId)), BundleCacheLevel.MIN);
        }

        public bool CheckResource()
        {
            return this.isResource;
        }

        public int GetIndex()
        {
            return this.materialIndex;
        }

        public Recipe.Material GetMaterial()
        {
            return this.material;
        }
    }
}
