/*
 * Maps Inspector-set keys to LWF paths and linkage names, and loads the chosen one into the
 * attached UILWFPlayer with autoplay off. When the caller gives no load callback, the default one
 * registers a one-shot render handler. On the movie's first render, that handler turns raycasting
 * off on the player.
 */
using System;
using UnityEngine;

namespace Quavibex
{
    [RequireComponent(typeof(UILWFPlayer))]
    public class RareLwf : MonoBehaviour {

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
        private UILWFPlayer lwfPlayer;

        [SerializeField]
        private KeyLwfPair[] list;

        /// <summary>
        /// LWF再生クラス取得
        /// </summary>
        /// <value>The lwf player.</value>
        public UILWFPlayer LwfPlayer {
            get {
                if ( lwfPlayer != null ) {
                    return lwfPlayer;
                }

                // Looked up on first access and cached; RequireComponent keeps a UILWFPlayer on
                // this GameObject.
                return lwfPlayer = GetComponent<UILWFPlayer>();
            }
        }

        /// <summary>
        /// Lwfのテクスチャ変更
        /// </summary>
        /// <param name="key">検索キー</param>
        public void ChangeAnimation( string key, Action<LWF.Movie> onLoad = null ) {

            // Array.Find returns the first match, so a repeated key uses its earliest entry.
            KeyLwfPair pair = Array.Find( list, i => i.key == key );

            // 存在しない検索キー
            if ( pair == null) {
                // An unknown key loads nothing, and the previous animation stays.
                return;
            }

            // Lwfセット
            LwfPlayer.path = pair.path;
            LwfPlayer.linkageName = pair.linkageName;
            // Autoplay is switched off before every Load, whatever the Inspector set.
            LwfPlayer.autoPlay = false;
            LwfPlayer.Load( onLoad != null ? onLoad : OnLoadLwfPlayer );
        }

        /// <summary>
        /// LWF読み込み完了
        /// </summary>
        private void OnLoadLwfPlayer(LWF.Movie movieObj) {
            // The handler is attached to the root of the player's CurrentMovie, not to the
            // movieObj argument.
            LwfPlayer.CurrentMovie.lwf._root.AddEventHandler( "render", movie => {
                // The root's render handlers are cleared first, so this body runs once per load;
                // raycasting is then switched off for the player.
                movie.lwf._root.ClearEventHandler( "render" );
                LwfPlayer.SetRayCast( false );
            });

        }

    }
}
