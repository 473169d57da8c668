/*
 * Fills the hover tooltip text from a card: its name, its level, and its soul shown as current
 * over maximum, so soul 3 out of 10 reads as 3/10.
 */
namespace Quavibex
{
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    public class CardSaleTooltip : MonoBehaviour
    {
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Text soulText;

        public void Setup(Models.Card info)
        {
            this.nameText.text = info.cardName;
            this.levelText.text = info.level.ToString();
            this.soulText.text = info.soul.ToString() + "/" + info.maxSoul.ToString();
        }
    }
}
