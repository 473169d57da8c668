/*
 * Shows the trust level as text and the progress toward the next level as the slider fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class TrustGuage : MonoBehaviour
    {
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private Text levelText;

        public void SetTrustInfo(long trustLevel, long trustExp, long nextTrustExp)
        {
            this.levelText.text = trustLevel.ToString();
            // Zero experience sets a tiny value instead of 0.
            if(trustExp == 0)
            {
                this.slider.value = 0.00001f;
                return;
            }
            // Example: 30 of 120 gives 0.25.
            this.slider.value = (float)trustExp / (float)nextTrustExp;
        }
    }
}
