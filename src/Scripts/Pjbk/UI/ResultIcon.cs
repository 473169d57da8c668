/*
 * Maps Inspector-set keys to LWF paths and linkage names for a non-UI LWFPlayer on the same
 * GameObject. ChangeAnimation stores the chosen entry on the player, and reloads it right away
 * only when the player has autoPlay on. Otherwise only path and linkageName change.
 */
using System;
using UnityEngine;

namespace Quavibex
{
    [RequireComponent(typeof(LWFPlayer))]
    public class ResultIcon : MonoBehaviour {

        [Serializable]
        public class KeyLwfPair{
            /// <summary>
            /// 検索キー
            /// </summary>
            public string key;

            /// <summary>
            /// ファイルパス
            /// </summary>
            public string path;

            /// <summary>
            /// 再生箇所
            /// </summary>
            public string linkageName;
        }

        /// <summary>
        /// LWF再生クラス
        /// </summary>
        private LWFPlayer lwfPlayer;

        [SerializeField]
        private KeyLwfPair[] list;

        /// <summary>
        /// LWF再生クラス取得
        /// </summary>
        /// <value>The lwf player.</value>
        public LWFPlayer LwfPlayer {
            get {
                if ( lwfPlayer != null ) {
                    return lwfPlayer;
                }

                // Looked up on first access and cached; RequireComponent keeps an LWFPlayer on
                // this GameObject.
                return lwfPlayer = GetComponent<LWFPlayer>();
            }
        }

        /// <summary>
        /// Lwfのテクスチャ変更
        /// </summary>
        /// <param name="key">検索キー</param>
        public void ChangeAnimation( string key ) {

            // The first matching entry wins; an unknown key changes nothing.
            KeyLwfPair pair = Array.Find( list, i => i.key == key );

            // 検索キーが存在する場合
            if ( pair != null) {
                // Lwfセット
                LwfPlayer.path = pair.path;
                LwfPlayer.linkageName = pair.linkageName;
                if ( LwfPlayer.autoPlay ) {
                    // Load receives the path and linkage just stored, and no callback.
                    LwfPlayer.Load( LwfPlayer.path, LwfPlayer.linkageName, null );
                }
            }
        }
    }
}
