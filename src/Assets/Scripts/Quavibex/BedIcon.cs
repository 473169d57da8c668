/*
 * Swaps the sprite of the Image on the same object for the one stored under a key in an inspector
 * list.
 */
using Quavibex.Models;
using UnityEngine;
using LWF;
using System;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Image))]
    public class BedIcon : MonoBehaviour
    {
        private Image image;
        public Image Image
        {
            get { return image != null ? image : image = GetComponent<Image>(); }
        }

        [System.Serializable]
        public class KeySpritePair
        {
            public string key;
            public Sprite sprite;
        }

        [SerializeField]
        KeySpritePair[] list;

        public void ChangeTexture(string key)
        {
            var keyPair = Array.Find(this.list, i => i.key == key);
            // The key must be present in list: Array.Find returns null for an unknown key, and
            // reading sprite then throws.
            Image.sprite = keyPair.sprite;
        }
    }
}
