/*
 * Configures one deck selection button, showing a name, an expedition icon and a lock image. The
 * button stays non-interactive while locked. Select and Release turn its interactivity off and on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class DeckButton : MonoBehaviour
    {
        private Button button;
        public Button Button
        {
            get
            {
                if (button == null)
                {
                    // The Button is fetched from the same object the first time it is needed and
                    // then cached.
                    return button = GetComponent<Button>();
                }
                return button;
            }
        }

        [SerializeField]
        private GameObject deckIcon;

        [SerializeField]
        private Text deckIndexText;

        [SerializeField]
        private GameObject lockImage;

        public void Setup(string deckName, bool isExpedition, bool isLock = true)
        {
            this.deckIndexText.text = deckName;
            this.deckIcon.SetActive(isExpedition);
            this.lockImage.SetActive(isLock);
            if (isLock)
            {
                // SpriteState is a struct, so it is rebuilt whole. While locked, the disabled look
                // reuses the pressed sprite, and that look shows because interactable is set false
                // below.
                Button.spriteState = new SpriteState
                {
                    highlightedSprite = Button.spriteState.highlightedSprite,
					pressedSprite = Button.spriteState.pressedSprite,
					disabledSprite = Button.spriteState.pressedSprite
                };
            }

            Button.interactable = !isLock;
        }

        public void Setup(int deckIndex, bool isExpedition)
        {
        }

        public void Select()
        {
            // A selected button shows its disabled look and ignores further clicks until Release
            // is called.
            Button.interactable = false; 	
        }

        public void Release()
        {
            Button.interactable = true;
        }
    }
}
