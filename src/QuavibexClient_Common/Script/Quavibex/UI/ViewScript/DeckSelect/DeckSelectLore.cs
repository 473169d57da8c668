/*
 * Fills a hint panel for a lore stage. It loads the required card's icon from an asset bundle
 * using loreCardId, which long.Parse converts and which throws on non-numeric text, and it puts
 * the card's name in the message.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class DeckSelectLore : MonoBehaviour
    {
        [SerializeField]
        private Image needImage;
        [SerializeField]
        private Text needText;

        public void Setup(Quavibex.Models.LoreStage loreStage)
        {
            needImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconSPath(long.Parse(loreStage.loreCardId)), BundleCacheLevel.MIN, false);
            needText.text = string.Format("この英傑伝承を出撃するには\n<color=yellow>{0}</color>が\n編成されている必要があります。", loreStage.loreCardName);
        }
    }
}
