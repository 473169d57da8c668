/*
 * Switches the movie on the attached UILWFPlayer by key. ChangeAnimation looks the key up in the
 * inspector list, copies its path and linkage name onto the player, and loads it without autoplay.
 */
using System;
using UnityEngine;

namespace Quavibex
{
    [RequireComponent(typeof(UILWFPlayer))]
    public class GardenLwf : MonoBehaviour
    {
        private UILWFPlayer _lwfPlayer;

        #region key-lwf
        [Serializable]
        public class KeyLwfPair
        {
            public string key;
            public string path;
            public string linkageName;
        }

        [SerializeField]
        private KeyLwfPair[] list;
        #endregion key-lwf
        
        public UILWFPlayer LwfPlayer
        {
            get { return _lwfPlayer != null ? _lwfPlayer : (_lwfPlayer = GetComponent<UILWFPlayer>()); }
        }

        /// <summary>
        /// Função para mudar as animações
        /// </summary>
        public void ChangeAnimation(string key, Action<LWF.Movie> onLoad = null)
        {
            // The first entry with an equal key wins, and an unknown key leaves the player
            // untouched.
            var lwfData = Array.Find(list, i => i.key == key);
            if (lwfData == null) return;

            LwfPlayer.path = lwfData.path;
            LwfPlayer.linkageName = lwfData.linkageName;

            // Autoplay is turned off before Load. A null onLoad is replaced by the empty
            // OnLoadLwfPlayer, so Load always receives a callback.
            LwfPlayer.autoPlay = false;
            // se não houver o onLoad, padrão OnLoadLwfPlayer
            LwfPlayer.Load(onLoad != null ? onLoad : OnLoadLwfPlayer);
        }

        /// <summary>
        /// OnLoad padrão, não é necessário declarar álgum evento
        /// </summary>
        private void OnLoadLwfPlayer(LWF.Movie movieObj)
        {

        }
    }
}
