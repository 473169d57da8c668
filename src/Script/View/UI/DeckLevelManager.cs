/*
 * Shows a deck level of up to three digits using one Image per digit. Each digit's sprite is found
 * by matching the digit's text against the keys in the list. A separate image is shown instead
 * when the level is zero or less.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class DeckLevelManager : MonoBehaviour
    {
		[Serializable]
        public class KeySpritePair
        {
            public string key;
            public Sprite sprite;
        }

        [SerializeField]
        private Image deckLevel1xx;
        [SerializeField]
        private Image deckLevelx1x;
        [SerializeField]
        private Image deckLevelxx1;
        [SerializeField]
        private Image deckLevelxxx;

		[SerializeField]
        protected KeySpritePair[] list;

        public void Setup(int deckLevel)
        {
            // Digits appear only as far as the number needs them: level 7 shows only the ones
            // image, 42 shows tens and ones, and 305 shows all three.
            deckLevel1xx.gameObject.SetActive(100 <= deckLevel);
            deckLevelx1x.gameObject.SetActive(10 <= deckLevel);
            deckLevelxx1.gameObject.SetActive(1 <= deckLevel);
            deckLevelxxx.gameObject.SetActive(deckLevel <= 0);

            if (deckLevel1xx.gameObject.activeSelf)
            {
                // For 305 this gives 3, and the tens and ones steps below give 0 and 5, so the
                // keys "3", "0" and "5" are looked up.
                var index = deckLevel / 100 % 10;
                deckLevel1xx.sprite = Array.Find(list, i => i.key == index.ToString()).sprite;
            }

            if (deckLevelx1x.gameObject.activeSelf)
			{
				var index = deckLevel / 10 % 10;
				deckLevelx1x.sprite = Array.Find(list, i => i.key == index.ToString()).sprite;
			}

            if (deckLevelxx1.gameObject.activeSelf)
            {
                var index = deckLevel / 1 % 10;
                deckLevelxx1.sprite = Array.Find(list, i => i.key == index.ToString()).sprite;
            }
        }            
    }
}
