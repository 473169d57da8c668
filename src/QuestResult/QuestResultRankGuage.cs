/*
 * Animates the rank gauge slider. SetRank records how many targets were newly cleared this run and
 * how many were cleared before; it sets the starting value from the earlier count and stores how
 * far the slider still has to travel. MoveGage is then polled and lowers the value by a fixed step
 * per call until that travel is used up. EndMoveGage jumps straight to the final value when the
 * animation is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class QuestResultRankGuage : MonoBehaviour
    {
        /// <summary>
        /// 金枠.
        /// </summary>
        [SerializeField]
        Slider slider;

        /// <summary>
        /// 黒枠のサイズ
        /// </summary>
        private float moveWidth;

        /// <summary>
        /// 最初のクリア回数
        /// </summary>
        long m_firstClearCount;

        /// <summary>
        /// クリアした回数
        /// </summary>
        long m_cleardCount;

        /// <summary>
        /// 定数群
        /// </summary>
        private static class Constants
        {
            /// <summary>
            /// 枠が動くスピード
            /// </summary>
            public const float frameMoveWidth = 0.01f;

            /// <summary>
            /// ゲージの最大数
            /// </summary>
            public const float MaxClearCount = 6.0f;
        }

        /// <summary>
        /// 現在のランクを設定
        /// </summary>
        /// <param name="firstClearCount">First clear count.</param>
        /// <param name="cleardCount">Cleard count.</param>
        public void SetRank(long firstClearCount, long cleardCount)
        {

            m_firstClearCount = firstClearCount;
            m_cleardCount = cleardCount;


           // With maxValue 1, six clears span the whole gauge. For example, firstClearCount 2
           // gives a travel of 2/6 ≈ 0.333, and cleardCount 1 gives a start value of 1 - 1/6 ≈
           // 0.833, so the value falls as clears rise.
           moveWidth = slider.maxValue / Constants.MaxClearCount * m_firstClearCount;
           float currentGuage = slider.maxValue / Constants.MaxClearCount * m_cleardCount;
           slider.value = slider.maxValue - currentGuage;
        }

        /// <summary>
        /// ゲージを動かす
        /// </summary>
        /// <returns><c>true</c>, if gage was moved, <c>false</c> otherwise.</returns>
        public bool MoveGage()
        {
            bool isEnd = false;
            // Each call moves 0.01, so the 0.333 travel above ends after about 33 calls and then
            // snaps to the final value, 1 - 3/6 = 0.5. When SetRank was never called the travel is
            // 0, and the first call ends the animation.
            if (moveWidth <= Constants.frameMoveWidth)
            {
                slider.value = 1.0f - slider.maxValue / Constants.MaxClearCount * (m_firstClearCount + m_cleardCount) ;
                moveWidth = 0.0f;
                isEnd = true;
            }
            else
            {
                //移動量を減らす
                moveWidth -= Constants.frameMoveWidth;

                //黒枠を横に動かす
                slider.value = slider.value - Constants.frameMoveWidth;
            }
            return isEnd;
        }

        /// <summary>
        /// アニメーションをスキップした時に呼ばれます
        /// </summary>
        public void EndMoveGage()
        {
            // Sets the same end value and zero travel as the last MoveGage step, so any later
            // MoveGage call returns true at once.
            slider.value = 1.0f - slider.maxValue / Constants.MaxClearCount * (m_firstClearCount + m_cleardCount);
            moveWidth = 0.0f;
        }

    }
}
