/*
 * Shows one rune slot: Setup stores the rune and loads its icon, and GetRune returns whatever was
 * stored.
 */
using UnityEngine;

using UnityEngine.UI;

using Quavibex.Models;

namespace Quavibex
{
    public class SmithyRuneData : MonoBehaviour
    {
		[SerializeField]
		Image runeImage;

        private Rune rune = null;

        public void Setup(Rune rune)
        {
            this.rune = rune;

            // A null rune marks an empty slot; the image keeps the sprite it already has.
            if (this.rune == null)
            {
                return;
            }

			runeImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetRuneIconPath(long.Parse(this.rune.iconId)), BundleCacheLevel.MIN);
        }

        public Rune GetRune()
        {
            return rune;
        }
    }
}
