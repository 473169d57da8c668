/*
 * Holds the tooltip text for the skip-battle button; Setup overwrites the Text with the given
 * message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class SkipBattleTooltipWindow : MonoBehaviour
    {
        [SerializeField]
        private Text message;

        public void Setup(string message)
        {
            this.message.text = message;
        }
    }
}
