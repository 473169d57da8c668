/*
 * Shows a rune's name in the gacha info popup. Setup copies runeName into the one name Text.
 */
namespace Quavibex
{
    using UnityEngine;
    using UnityEngine.UI;
    using Quavibex.Queries;

    /// <summary>
    /// ガチャの情報表示ポップアップ.
    /// </summary>
    public class GachaTooltipRune : MonoBehaviour
    {
        [SerializeField]
        private Text nameText;

        public void Setup(Models.Rune runeInfo)
        {
            this.nameText.text = runeInfo.runeName;
        }
    }
}
