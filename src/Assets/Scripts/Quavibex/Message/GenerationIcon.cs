/*
 * Swaps the sprite of the attached Image to the one registered under a key in the inspector list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Image))]
    public class GenerationIcon : MonoBehaviour
    {
        private Image image;

        #region key-sprite
        [Serializable]
        public class KeySpritePair
        {
            public string key;
            public Sprite sprite;
        }

        [SerializeField]
        private KeySpritePair[] list;
        #endregion key-sprite
        
        public Image Image
        {
            get { return image != null ? image : (image = GetComponent<Image>()); }
        }

        /// <summary>
        /// Função para mudar o sprite
        /// </summary>
        public void ChangeTexture(string key)
        {
            // The first matching key wins, and an unknown key keeps the current sprite. The Image
            // is fetched once and cached.
            var spriteData = Array.Find(list, i => i.key == key);
            if(spriteData == null) return;
            Image.sprite = spriteData.sprite;
        }
    }
}
