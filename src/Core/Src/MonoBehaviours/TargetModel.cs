/*
 * Shows one chapter goal: its description text, plus an achievement marker that appears only when
 * the goal is cleared. setup reports that cleared state back to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
    /// <summary>
    /// 各章の目標コード-
    /// </summary>
    public class TargetModel : MonoBehaviour
    {
        //託した想いテキスト
        [SerializeField]
        private Text              m_text;

        //託した想い達成オブジェクト
        [SerializeField]
        private GameObject        m_goAchievement;

        private QuestStage.Target m_info                  = null;
        /// <summary>
        /// The parsed targetClear value that means not cleared; any other number counts as cleared.
        /// </summary>
        private int               TYPE_NO_CLEAR           = 0;

        void Start()
        {

        }

        /// <summary>
        /// コードセットアップ
        /// 各章の目標のセットアップ情報
        /// </summary>
        /// <param name="info"></param>
        public bool setup(QuestStage.Target info)
        {
            m_info = info;

            // A null goal returns false before any UI is touched, so the text and marker keep what
            // they showed before.
            if (m_info == null)
            {
                return false;
            }

            return this.setTarget();
        }

        /// <summary>
        /// 託した想い情報をセットして結果を返す
        /// </summary>
        /// <returns></returns>
        private bool setTarget()
        {
            var b = false;

            m_text.text = m_info.targetDescription;

            // targetClear arrives as a string and is parsed, so "0" hides the marker and returns
            // false, while "1" shows it and returns true.
            if (int.Parse(m_info.targetClear) == TYPE_NO_CLEAR)
            {
                m_goAchievement.SetActive(false);
                b = false;
            }
            else
            {
                m_goAchievement.SetActive(true);
                b = true;
            }

            return b;
        }
    }
}
