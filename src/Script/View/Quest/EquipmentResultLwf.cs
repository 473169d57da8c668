/*
 * Switches the UILWFPlayer on this object to an animation chosen by key from an inspector list. It
 * loads the animation without auto-play and then hides the player.
 */
using System;
using UnityEngine;

namespace Quavibex
{
    [RequireComponent(typeof(UILWFPlayer))]
    public class EquipmentResultLwf : MonoBehaviour
    {
        [Serializable]
        public class KeyLwfPair
        {
            public string key;
            public string path;
            public string linkageName;
        }

        private UILWFPlayer lwfPlayer;

        public UILWFPlayer LwfPlayer
        {
            get
            {
                if (this.lwfPlayer != null)
                {
                    return this.lwfPlayer;
                }

                // The player is fetched once on first access and cached; RequireComponent keeps
                // one on this object.
                return this.lwfPlayer = this.GetComponent<UILWFPlayer>();
            }
        }

        [SerializeField]
        private KeyLwfPair[] list;

        public void ChangeAnimation(string key, Action<LWF.Movie> onLoad = null)
        {
            var target = Array.Find(list, i => i.key == key);

            // An unknown key changes nothing, including visibility.
            if (target != null)
            {
                LwfPlayer.path = target.path;
                LwfPlayer.linkageName = target.linkageName;
                LwfPlayer.autoPlay = false;
                LwfPlayer.Load(onLoad != null ? onLoad : OnLoadLwfPlayer);
                // The player is hidden right after Load is requested, so the caller must make it
                // visible again to show the animation.
                LwfPlayer.OnSetVisible(false);
            }
        }

        private void OnLoadLwfPlayer(LWF.Movie movieObj)
        {
        }
    }
}
