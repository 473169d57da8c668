/*
 * Searches the user's event badges for one that matches this part and event equipment. If one is
 * found, it sets the badge image, sizes the image to its sprite and returns true; otherwise it
 * returns false.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex;

namespace Quavibex
{
    public class DeckSelectEventBadge : MonoBehaviour
    {
        [SerializeField] private Image eventImage;
        [SerializeField] private Sprite sprite161228001;

        public bool Setup(long eventEquipmentId, long partId)
        {
            var user = SingletonComponent<UserService>.Instance.status;

            if (user.eventBadges == null)
            {
                return false;
            }

            for(int i = 0; i < user.eventBadges.Count; i++)
            {
                // Both ids are cast to int before comparing, and the first badge that matches all
                // four fields decides the result.
                if (user.eventBadges[i].viewId == 5
                    && user.eventBadges[i].setId == 1
                    && user.eventBadges[i].generalId1 == (int)partId
                    && user.eventBadges[i].generalId2 == (int)eventEquipmentId)
                {
                    switch(user.eventBadges[i].eventId)
                    {
                        // Only this event id has a sprite. Any other matching event keeps the
                        // current sprite but is still resized and returns true.
                        case Constants.EventId161228:
                            eventImage.sprite = sprite161228001;
                            break;
                    }
                    eventImage.SetNativeSize();
                    return true;
                }
            }
            return false;
        }

        private static class Constants
        {
            public const string EventId161228 = "16122801";
        }
    }
}
