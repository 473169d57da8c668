using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 報酬達成ゲージ
    /// </summary>
    public class Event16072701PrizeGage : MonoBehaviour
    {
        /// <summary>
        /// スライダー
        /// </summary>
        [SerializeField]
        Slider slider;

        /// <summary>
        /// ゲージ設定
        /// </summary>
        public void SetValue(long num)
        {
            // The gauge is inverted: 0 completions gives 1.0, 6 gives 0.5, 12 gives 0.
            slider.value = 1.0f - (num / 12f);
        }
    }
}
