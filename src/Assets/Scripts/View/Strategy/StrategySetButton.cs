/*
 * Pairs a strategy with the button that displays it, so the deck view can find a button by
 * strategy id when filtering and redrawing.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class StrategySetButton : MonoBehaviour
    {
        //戦術のデータ
        private Strategy m_strategyInfo;

        //戦術を表示するボタン
        private Button m_button;

        public void Setup(Strategy strategyInfo, Button button)
        {
            m_strategyInfo = strategyInfo;
            m_button = button;
        }

        public Strategy GetInfo()
        {
            return m_strategyInfo;
        }

        public Button GetButton()
        {
            return m_button;
        }
    }
}
