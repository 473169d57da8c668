/*
 * Drives a toggleable panel describing an active skill. It shows condition, range, distance and
 * attack type labels and a description. If the skill is still locked, it also shows a release
 * requirement line in a taller frame. Awake sets placeholder dashes, caches four master tables
 * from MasterService and marks the panel hidden. m_isActive mirrors whether the GameObject is
 * shown: SetActive sets both, and SwitchVisible flips both, running Setup only when showing.
 */
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class AllUnitSkillActiveTooltipForChange : MonoBehaviour
    {
        [SerializeField]
        private Text activeRangeText;

        [SerializeField]
        private Text activeDistanceAttackTypeText;

        [SerializeField]
        private Text activeConditionText;

        [SerializeField]
        private Text skillDescriptionText;

        [SerializeField]
        private Image frame;

        /// <summary>
        /// Frame heights for a released skill and for one that still shows the release line. The
        /// width is fixed at 555 in Setup.
        /// </summary>
        [SerializeField]
        private float normalHeight;

        [SerializeField]
        private float releaseHeight;

        [SerializeField]
        private Text releaseText;

        private List<ActiveSkillsRange> m_activeSkillRangeList;
        private List<ActiveSkillCondition> m_activeSkillConditionList;
        private List<ActiveSkillAttackType> m_activeSkillAttackTypeList;
        private List<ActiveSkillDistance> m_activeSkillDistanceList;

        /// <summary>
        /// Visibility flag read by SwitchVisible. It has to stay in step with the GameObject's
        /// active state, which is why SetActive writes both.
        /// </summary>
        private bool m_isActive;

        void Awake()
        {
            activeConditionText.text = "--";
            activeRangeText.text = "--";
            activeDistanceAttackTypeText.text = "--";
            skillDescriptionText.text = string.Empty;

            m_activeSkillConditionList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillCondition>().rows;
            m_activeSkillRangeList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillsRange>().rows;
            m_activeSkillAttackTypeList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillAttackType>().rows;
            m_activeSkillDistanceList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillDistance>().rows;

            m_isActive = false;
        }
        
        public void SetActive( bool isActive )
        {
            m_isActive = isActive;
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// When hidden, this activates the panel, fills it from skillInfo and marks it shown. When
        /// shown, it deactivates the panel without changing its content. Two calls in a row
        /// starting from hidden therefore show and then hide.
        /// </summary>
        public void SwitchVisible( Skill skillInfo )
        {
            gameObject.SetActive( !m_isActive );
            if(!m_isActive)
            {
                Setup(skillInfo);
            }
            m_isActive = !m_isActive;
        }

        public void Setup( Skill skillInfo )
        {
            // Labels are reset to dashes first, so a null skillInfo leaves placeholders rather
            // than the previous skill's text.
            SetBlank();

            if( skillInfo != null)
            {
                var condition = m_activeSkillConditionList.Find( j => j.activeSkillConditionType == skillInfo.active.activeSkillConditionType );
                var range = m_activeSkillRangeList.Find( j => j.activeSkillRangeType == skillInfo.active.rangeType );
                var attack = m_activeSkillAttackTypeList.Find( j => j.activeSkillAttackType == skillInfo.active.attackType );
                var distance = m_activeSkillDistanceList.Find( j => j.activeSkillDistanceType == skillInfo.active.distanceType );

                activeConditionText.text = condition.activeSkillConditionName;
                activeRangeText.text = range.activeSkillRangeName;
                activeDistanceAttackTypeText.text = distance.activeSkillDistanceName + " " + attack.activeSkillAttackName;
                skillDescriptionText.text = skillInfo.active.activeSkillDescription;
                // releaseText is optional. Without it, the frame size and release line are left
                // unchanged.
                if(releaseText != null)
                {
                    // A releaseStatus of 0 picks the taller releaseHeight frame and writes the
                    // release requirement. Any other value hides the line and uses normalHeight.
                    if(skillInfo.releaseStatus == 0 )
                    {
                        frame.rectTransform.sizeDelta = new Vector2(555, releaseHeight);
                        SetShowReleaseStatusFrame( skillInfo );
                    }
                    else
                    {
                        releaseText.gameObject.SetActive( false );
                        frame.rectTransform.sizeDelta = new Vector2(555, normalHeight);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the release line in this order: the releaseLevel, then a releaseTrustLevel part
        /// only if it is above 0, then at most one form part, then a closing suffix. releaseType 2
        /// wins over releaseJobType 2 or 3, and other values add no form part. Example: level 30,
        /// trust 0, releaseType 1, releaseJobType 3 gives "Lv.30", the releaseJobType 3 part, then
        /// the closing suffix.
        /// </summary>
        private void SetShowReleaseStatusFrame( Skill skillInfo )
        {
            releaseText.text = "Lv." + skillInfo.releaseLevel.ToString();
            if( 0 < skillInfo.releaseTrustLevel)
            {
                releaseText.text += "+親愛度" + skillInfo.releaseTrustLevel.ToString();
            }
            if( skillInfo.releaseType == 2 )
            {
                releaseText.text += "+陰陽転身";
            }
            else if( skillInfo.releaseJobType == 2 )
            {
                releaseText.text += "+陽転身";
            }
            else if( skillInfo.releaseJobType == 3 )
            {
                releaseText.text += "+陰転身";
            }
            releaseText.text += "で解放";
            releaseText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Placeholder state shared by Awake and Setup. releaseText and frame are not touched here.
        /// </summary>
        private void SetBlank()
        {
            activeConditionText.text = "--";
            activeRangeText.text = "--";
            activeDistanceAttackTypeText.text = "--";
            skillDescriptionText.text = string.Empty;
        }
    }
}
