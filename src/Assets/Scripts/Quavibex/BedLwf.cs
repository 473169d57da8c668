/*
 * Switches the UILWFPlayer on the same object to an animation picked by key from an inspector
 * list, and loads it without auto play.
 */
using Quavibex.Models;
using UnityEngine;
using LWF;
using System;

namespace Quavibex
{
    [RequireComponent(typeof(UILWFPlayer))]
    public class BedLwf : MonoBehaviour
    {
        private UILWFPlayer lwfPlayer;
        public UILWFPlayer LwfPlayer
        {
            get { return lwfPlayer != null ? lwfPlayer : lwfPlayer = GetComponent<UILWFPlayer>(); }
        }

        [System.Serializable]
        public class KeyLwfPair
        {
            public string key;
            public string path;
            public string linkageName;
        }

        [SerializeField]
        KeyLwfPair[] list;

        public void ChangeAnimation(string key, Action<Movie> onLoad = null)
        {
            var keyPair = Array.Find(this.list, i => i.key == key);
            if (keyPair != null)
            {
                LwfPlayer.path = keyPair.path;
                LwfPlayer.linkageName = keyPair.linkageName;
                LwfPlayer.autoPlay = false;
                // With no onLoad given, loading completes into OnLoadLwfPlayer, which does
                // nothing, so the caller's callback is the only post-load step; an unknown key
                // changes nothing.
                LwfPlayer.Load(onLoad != null ? onLoad : OnLoadLwfPlayer);
                
            }
        }

        private void OnLoadLwfPlayer(Movie movieObj)
        {
        }
    }
}
