using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 目標ゲージ
    /// </summary>
    public class Event16072701GoalGage : MonoBehaviour
    {
        /// <summary>
        /// ゲージ
        /// </summary>
        [SerializeField]
        Slider slider;

        /// <summary>
        /// 値設定
        /// </summary>
        public void SetVAlue(long num, long max)
        {
            // Both values are cast to float so the ratio is fractional, e.g. 3 of 12 gives 0.25.
            slider.value = (float)num / (float)max;
        }
    }
}
