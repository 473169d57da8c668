/*
 * Wraps a UICharacter for full-size display and forwards the show calls with the "normal" key. It
 * also keeps one rare effect inside a container object. PlayEffect empties the container and
 * builds a fresh effect from the prefab, and StopEffect empties it again.
 */
using UnityEngine;

namespace Quavibex
{
    public class UICharacterFull : MonoBehaviour
    {
        [SerializeField] private UICharacter character;

        [SerializeField] private RareLwf rareLwfPrefab;
        [SerializeField] private GameObject rareLwfObject;
        private RareLwf rareLwf;

        public void ShowCharacterForCardCollection(long cardId)
        {
            character.ShowCharacterForCardCollection(cardId, Constants.KeyNormal);
        }

        public void ShowCharacterInfotab(long cardId)
        {
            character.ShowCharacterInfotab(cardId, Constants.KeyNormal);
        }

        public void ChangePatternAsyncForCardCollection(string pattern)
        {
            character.ChangePatternAsyncForCardCollection(pattern);
        }

        public void PlayEffect(string key)
        {
            // Destroy takes effect at the end of the frame, so removing children while looping
            // over the transform skips none of them. The old effect still exists beside the new
            // one until then.
            foreach (Transform obj in rareLwfObject.transform)
            {
                Destroy(obj.gameObject);
            }

            rareLwf = Instantiate(rareLwfPrefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // container instead of its world placement.
            rareLwf.transform.SetParent(rareLwfObject.transform, false);
            rareLwf.ChangeAnimation(key);
        }

        public void StopEffect()
        {
            foreach (Transform obj in rareLwfObject.transform)
            {
                Destroy(obj.gameObject);
            }

            // After this the container is empty and no reference is kept. Calling it when nothing
            // is playing just clears an empty container.
            rareLwf = null;
        }

        public static class Constants
        {
            public const string KeyNormal = "normal";
            public const string KeyRare = "rare";
        }
    }
}
