/*
 * Fills one gift-result row with a card icon and a message, taken from the event card info of a
 * gift response.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class CardGiftGiveFormal : MonoBehaviour
    {
        [SerializeField] private Image cardImage;
        [SerializeField] private Text nameText;

        public void Setup(GiftGive.EventGetardInfo eventGetardInfo)
        {
            // The icon is loaded through AssetBundleService from the small card icon path built
            // from cardId.
            this.cardImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(eventGetardInfo.cardId), BundleCacheLevel.MIN, false);
            this.nameText.text = eventGetardInfo.message;
        }


    }
}
