/*
 * Shows a rune's name; Setup only copies runeName into nameText.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class AllUnitRuneTooltip : MonoBehaviour
    {
        [SerializeField]
        Text nameText;

        public void Setup(Rune runeInfo)
        {
            nameText.text = runeInfo.runeName;
        }
    }
}
