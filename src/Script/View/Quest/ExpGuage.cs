/*
 * Sets a slider to the ratio of current to next-level experience; for example, 30 of 120 gives
 * 0.25.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class ExpGuage : MonoBehaviour
    {
        [SerializeField]
        private Slider slider;

        public void SetExpInfo(long exp, long nextExp)
        {
            slider.value = (float)exp / nextExp;
        }
    }
}
