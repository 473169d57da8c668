/*
 * Sets the attached Image's sprite by string key from a serialized key/sprite list, and keeps the
 * current sprite when the key is absent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Image))]
    public class StrategyAttributeIcon : MonoBehaviour
    {
        public Image Image => image != null ? image : (image = GetComponent<Image>());

        private Image image;

        [SerializeField]
        private KeySpritePair[] list;

        public void ChangeTexture(string key)
        {
            var obj = Array.Find(list, i => i.key == key);
            if (obj == null)
            {
                // Unlike SquadIcon, a missing key neither hides the icon nor clears the sprite.
                return;
            }
            Image.sprite = obj.sprite;
        }

        [Serializable]
        public class KeySpritePair
        {
            public string key;
            public Sprite sprite;
        }
    }
}
