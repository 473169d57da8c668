/*
 * Shows a rune's icon. Setup parses the rune's iconId as an integer and loads the matching sprite
 * into iconImage; an id that is not numeric makes int.Parse throw a FormatException.
 */
namespace Quavibex
{
    using UnityEngine;
    using UnityEngine.UI;

    public class CardSaleRuneIcon : MonoBehaviour
    {
        private Quavibex.Models.Rune m_runeInfo;
        [SerializeField]
        private Image iconImage;

        public void Setup(Quavibex.Models.Rune rune)
        {
            this.iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetRuneIconPath(int.Parse(rune.iconId)), BundleCacheLevel.MIN);
        }
    }
}
