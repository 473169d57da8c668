/*
 * Swaps the sprite of the attached Image by looking up a key in a serialized key-to-sprite table.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Image))]
    public class ShopResourceIcon : MonoBehaviour
    {
        private Image image;
        public Image Image
        {
            get { return image != null ? image : (image = GetComponent<Image>()); }
        }
        [Serializable]
        public class KeySpritePair
        {
            public string key;
            public Sprite sprite;
        }

        [SerializeField]
        private KeySpritePair[] list;

        public void ChangeTexture(string key)
        {
            // Array.Find takes the first pair whose key is exactly equal, so with duplicate keys
            // the earlier entry wins; with no match it returns null.
            Image.sprite = Array.Find(list, i => i.key == key).sprite;
        }
    }
}
