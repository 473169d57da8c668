/*
 * Sets the Image on this object to a sprite found by key in an inspector list of key/sprite pairs.
 * The Image is cached the first time it is used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Image))]
    public class CardStateIcon : MonoBehaviour
    {
        [Serializable]
        public class KeySpritePair
        {
            public string key;
            public Sprite sprite;
        }

        private Image image;

        public Image Image
        {
            get
            {
                if (this.image != null)
                {
                    return this.image;
                }
                return this.image = this.GetComponent<Image>();
            }
        }

        [SerializeField]
        private CardStateIcon.KeySpritePair[] list;

        public void ChangeTexture(string key)
        {
            // The first pair whose key matches wins, so later pairs with the same key are never
            // used.
            Image.sprite = Array.Find(list, i => i.key == key).sprite;
        }

    }
}
