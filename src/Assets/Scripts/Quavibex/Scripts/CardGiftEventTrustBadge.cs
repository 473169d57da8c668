/*
 * Swaps a badge sprite according to a campaign type number, using one of three sprites assigned in
 * the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class CardGiftEventTrustBadge : MonoBehaviour
    {
        [SerializeField] private Image image;
        [SerializeField] private Sprite sprite1;
        [SerializeField] private Sprite sprite2;
        [SerializeField] private Sprite sprite3;

        public void Setup(int campaignType)
        {
            // Values other than 1, 2 or 3 leave the current sprite as it is.
            switch(campaignType)
            {
                case 1:
                    image.sprite = this.sprite1;
                    break;
                case 2:
                    image.sprite = this.sprite2;
                    break;
                case 3:
                    image.sprite = this.sprite3;
                    break;

            }
        }




    }
}
