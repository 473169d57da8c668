/*
 * Chooses the attached Image's sprite from a serialized key/sprite list and accepts string, long
 * or int keys. Numeric keys are turned into their decimal text before matching. An unknown key
 * keeps the current sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Image))]
    public class SwitchableImage : MonoBehaviour
    {
        private Image image;

        public Image Image => image != null ? image : (image = GetComponent<Image>());

        /// <summary>
        /// Protected so subclasses can read or fill the list; keys are compared as exact strings.
        /// </summary>
        [SerializeField]
        protected KeySpritePair[] list;

        public void ChangeTexture(string key)
        {
            if (Array.Find(list, i => i.key == key) != null)
            {
                Image.sprite = Array.Find(list, i => i.key == key).sprite;
            }
        }
        /// <summary>
        /// Numeric keys match by their ToString form, so 101 finds an entry keyed "101" but not one
        /// keyed "0101".
        /// </summary>
        public void ChangeTexture(long key)
        {
            if (Array.Find(list, i => i.key == key.ToString()) != null)
            {
                Image.sprite = Array.Find(list, i => i.key == key.ToString()).sprite;
            }
        }
        public void ChangeTexture(int key)
        {
            if (Array.Find(list, i => i.key == key.ToString()) != null)
            {
                Image.sprite = Array.Find(list, i => i.key == key.ToString()).sprite;
            }
        }

        [Serializable]
        public class KeySpritePair
        {
            public string key;
            public Sprite sprite;
        }
    }
}
