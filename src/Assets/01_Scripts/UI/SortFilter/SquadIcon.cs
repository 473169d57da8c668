/*
 * Picks a sprite for the attached Image by string key from a serialized key/sprite list. It hides
 * the Image's GameObject when no entry matches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Image))]
    public class SquadIcon : MonoBehaviour
    {
        private Image image;

        /// <summary>
        /// Looks up the Image once and caches it for later calls.
        /// </summary>
        public Image Image => image != null ? image : (image = GetComponent<Image>());

        [SerializeField]
        private KeySpritePair[] list;

        public void ChangeTexture(string key)
        {
            // Array.Find returns the first matching pair, so with duplicate keys the earlier entry
            // wins.
            var obj = Array.Find(list, i => i.key == key);
            if (obj == null)
            {
                // An unknown key hides the icon instead of keeping the old sprite.
                Image.gameObject.SetActive(false);
                return;
            }
            Image.gameObject.SetActive(true);
            Image.sprite = Array.Find(list, i => i.key == key).sprite;
        }

        [Serializable]
        public class KeySpritePair
        {
            public string key;
            public Sprite sprite;
        }
    }
}
