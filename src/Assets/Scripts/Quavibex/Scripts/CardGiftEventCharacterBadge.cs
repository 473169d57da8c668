/*
 * Shows an event badge image for a card, taken from the user status held by UserService. Setup
 * looks for the first badge with viewId 4 and setId 1 that names the card in either general slot,
 * picks a sprite by its event id, and makes the image visible at native size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class CardGiftEventCharacterBadge : MonoBehaviour
    {
        /// <summary>
        /// Constants.
        /// </summary>
        private static class Constants
        {
            public const string EventId161130 = "16113001";

            public const string EventId161228 = "16122801";
        }

        /// <summary>
        /// The target Image stays as the prefab set it until a matching badge is found.
        /// </summary>
        [SerializeField] private Image eventImage;


        [SerializeField] private Sprite sprite16113001;
        [SerializeField] private Sprite sprite161228001;


        public void Setup(long cardId)
        {
            var status = SingletonComponent<UserService>.Instance.status;
            // Without a badge list the image is left untouched.
            if (status.eventBadges == null)
            {
                return;
            }

            for (int i = 0; i < status.eventBadges.Count; i++)
            {
                // Only the first badge that matches both filters and the card is used, because the
                // loop breaks after it.
                if (status.eventBadges[i].viewId == 4 && status.eventBadges[i].setId == 1)
                {
                    if (status.eventBadges[i].generalId1 == (int)cardId ||
                        status.eventBadges[i].generalId2 == (int)cardId)
                    {
                        // If the event id matches neither constant, the sprite keeps its previous
                        // value, but the color and size below are still applied.
                        switch (status.eventBadges[i].eventId)
                        {
                            case Constants.EventId161130:
                                eventImage.sprite = this.sprite16113001;
                                break;
                            case Constants.EventId161228:
                                eventImage.sprite = this.sprite161228001;
                            break;

                        }

                        // Setting the color to white makes the image show at full opacity.
                        eventImage.color = Color.white;
                        eventImage.SetNativeSize();
                        break;
                    }

                }
            }
        }




    }
}
