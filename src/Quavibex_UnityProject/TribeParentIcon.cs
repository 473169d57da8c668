/*
 * Puts a sprite on the attached Image by key. Array.Find returns the first pair whose key is equal
 * to the given one, and when nothing matches the method returns without touching the sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Image))]
    public class TribeParentIcon : MonoBehaviour
    {
        [Serializable]
        public class KeySpritePair
        {
            public string key;
            public Sprite sprite;
        }

        private Image image;
        [SerializeField]
        private KeySpritePair[] list;

        public Image Image
        {
            get
            {
                // The Image is fetched once and then cached.
                if (image != null) return image;
                return image = GetComponent<Image>();
            }
        }

        public void ChangeTexture(string key)
        {
            var res = Array.Find(list, (i) => i.key == key);
            if (res == null) return;
            Image.sprite = res.sprite;
        }
    }
}
