/*
 * Picks a sprite for its Image by string key from an Inspector-set list. It hides the whole
 * GameObject when the key is not listed and shows it again when it is.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Image))]
    public class RaceIcon : MonoBehaviour {

        [Serializable]
        public class KeySpritePair{
            /// <summary>
            /// 検索キー
            /// </summary>
            public string key;
            public Sprite sprite;
        }

        /// <summary>
        /// imageコンポーネント
        /// </summary>
        private Image image;

        [SerializeField]
        private KeySpritePair[] list;

        /// <summary>
        /// Image取得
        /// </summary>
        /// <value>The image.</value>
        public Image Image    
        {
            get {
                if ( image != null ) {
                    return image;
                }

                // Cached after the first lookup; RequireComponent keeps an Image on this
                // GameObject.
                return image = GetComponent<Image>();
            }
        }

        /// <summary>
        /// imageのテクスチャ変更
        /// </summary>
        /// <param name="key">検索キー</param>
        public void ChangeTexture( string key ) {

            // Array.Find returns the first match, so a duplicated key uses its earliest entry.
            KeySpritePair pair = Array.Find( list, i => i.key == key );

            // 存在しない検索キー
            if ( pair == null) {
                // Deactivating the object hides the icon instead of leaving the previous sprite on
                // screen.
                Image.gameObject.SetActive( false );
                return;
            }

            Image.gameObject.SetActive( true );
            Image.sprite = Array.Find ( list, i => i.key == key ).sprite;
        }
    }
}
