/*
 * Drives a toggleable panel describing a passive skill. It shows the condition label, a fixed
 * range label and the description. If the skill is still locked, it also shows a release
 * requirement line in a taller frame. Awake sets placeholders, caches the condition table and
 * marks the panel hidden. SetActive and SwitchVisible keep m_isActive and the GameObject's active
 * state in step, and Setup runs only when SwitchVisible is showing the panel.
 */
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class AllUnitSkillPassiveTooltipForChange : MonoBehaviour
    {
        [SerializeField]
        private Text passiveConditionsText;

        [SerializeField]
        private Text passiveRangeText;

        [SerializeField]
        private Text skillDescriptionText;

        [SerializeField]
        private Image frame;

        /// <summary>
        /// Heights used for the frame, which is always 555 wide. releaseHeight is used while the
        /// release line is visible.
        /// </summary>
        [SerializeField]
        private float normalHeight;

        [SerializeField]
        private float releaseHeight;

        [SerializeField]
        private Text releaseText;

        private List<PassiveSkillConditionsType> m_passiveSkillConditionList;

        /// <summary>
        /// Visibility flag used by SwitchVisible to decide whether the next call shows or hides the
        /// panel.
        /// </summary>
        private bool m_isActive;

        void Awake()
        {
            passiveConditionsText.text = "--";
            passiveRangeText.text = "--";
            skillDescriptionText.text = string.Empty;

            m_passiveSkillConditionList = SingletonComponent<MasterService>.Instance.Get<Queries.PassiveSkillConditionsType>().rows;

            m_isActive = false;
        }
        
        public void SetActive( bool isActive )
        {
            m_isActive = isActive;
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// From hidden, this activates the panel and runs Setup before flipping the flag. From
        /// shown, it only deactivates the panel, so the old content stays until the next show.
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
            // Resets to dashes first, so a null skillInfo displays placeholders.
            SetBlank();

            if( skillInfo != null)
            {
                var condition = m_passiveSkillConditionList.Find( j => j.passiveSkillConditionsType == skillInfo.passive.passiveSkillConditionType );

                passiveConditionsText.text = condition.passiveSkillConditionsName;
                // Every passive skill gets the same fixed range text instead of a master lookup.
                passiveRangeText.text = "自分";
                skillDescriptionText.text = skillInfo.passive.passiveSkillDescription;
                // Frame and release line change only if releaseText is assigned.
                if(releaseText != null)
                {
                    // releaseStatus 0 means the requirement line is shown with releaseHeight. Any
                    // other value hides it and uses normalHeight.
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
        /// Concatenates the level, an optional releaseTrustLevel part when above 0, and one form
        /// part chosen by releaseType 2 first, then releaseJobType 2, then releaseJobType 3,
        /// followed by the closing suffix.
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
        /// Resets only the three labels. The release line and frame size keep their last values.
        /// </summary>
        private void SetBlank()
        {
            passiveConditionsText.text = "--";
            passiveRangeText.text = "--";
            skillDescriptionText.text = string.Empty;
        }
    }
}
