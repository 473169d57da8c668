/*
 * Draws one strategy button: its attribute icon and name, with a selected or unselected background
 * sprite depending on whether its id equals the deck's current strategy id.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    [RequireComponent(typeof(Button))]
    public class StrategyIcon : MonoBehaviour
    {
        private Button button = null;

        [SerializeField]
        private StrategyAttributeIcon strategyIcon = null;
        [SerializeField]
        private Text strategyName = null;
        [SerializeField]
        private Sprite selectedSprite = null;
        [SerializeField]
        private Sprite unselectedSprite = null;

        /// <summary>
        /// Fetches the Button once and caches it; RequireComponent makes sure the object has one.
        /// </summary>
        public Button Button
        {
            get
            {
                if (button == null)
                {
                    return button = this.GetComponent<Button>();
                }
                return button;
            }
        }

        public void Setup(Strategy strategyInfo, int selectedStrategyId)
        {
            this.strategyIcon.ChangeTexture(strategyInfo.strategyId);
            this.strategyName.text = strategyInfo.strategyName;
            // The id is compared as text, so strategyId "3" matches selectedStrategyId 3.
            this.Button.image.sprite = strategyInfo.strategyId == selectedStrategyId.ToString() ? selectedSprite : unselectedSprite;
        }
    }
}
