/*
 * Sets one character's tribe display in a single call. Its own tribe, two parent tribes and its
 * generation each go as a key to their own icon, and the tribe icons ignore keys they do not list.
 */
using UnityEngine;

namespace Quavibex
{
    public class TribeSetIcon : MonoBehaviour
    {
        [SerializeField]
        private TribeSelfIcon tribeSelfIcon;
        [SerializeField]
        private TribeParentIcon tribeParentIcon1;
        [SerializeField]
        private TribeParentIcon tribeParentIcon2;
        [SerializeField]
        private GenerationIcon generationIcon;

        public void SetTribeInfo(string tribe, string parentTribe1, string parentTribe2, string generation)
        {
            tribeSelfIcon.ChangeTexture(tribe);
            tribeParentIcon1.ChangeTexture(parentTribe1);
            tribeParentIcon2.ChangeTexture(parentTribe2);
            generationIcon.ChangeTexture(generation);
        }
    }
}
