/*
 * Swaps the Image's sprite for the one paired with a key in an inspector list. The Image component
 * is fetched on first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary> スキルフレーム </summary>
    [RequireComponent(typeof(Image))]
    public class SynthesisSkillSetFrame : MonoBehaviour
    {
        [System.Serializable]
        public class KeySpritePair
        {
            public string key;
            public Sprite sprite;
        }

        [SerializeField] KeySpritePair[] list = null;

        Image image = null;

        public Image Image
        {
            get { return this.image != null ? this.image : (this.image = base.GetComponent<Image>()); }
        }

        public void ChangeTexture(string key)
        {
            // The key must match an entry: Array.Find returns null when none does. With duplicate
            // keys, the first match wins.
            this.Image.sprite = System.Array.Find(list, i => i.key == key).sprite;
        }
    }
}
