/*
 * Fills a tooltip for an active skill: name, level, attack attribute icon and the range, distance,
 * attack type and condition labels. Awake caches four master-data tables from MasterService, so
 * Setup relies on Awake having run. Setup looks up each label by matching the skill's type codes
 * against those tables.
 */
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class AllUnitSkillActiveTooltip : MonoBehaviour
    {
        [SerializeField]
        private Text skillNameText;

        [SerializeField]
        private Text skillLevelText;

        [SerializeField]
        private Text activeRangeText;

        [SerializeField]
        private Text activeDistanceAttackTypeText;

        [SerializeField]
        private Text activeConditionText;

        [SerializeField]
        private AttributeIcon attributeIcon;

        /// <summary>
        /// Master rows are cached once in Awake and searched by type code on each Setup.
        /// </summary>
        private List<ActiveSkillsRange> m_activeSkillRangeList;
        private List<ActiveSkillCondition> m_activeSkillConditionList;
        private List<ActiveSkillAttackType> m_activeSkillAttackTypeList;
        private List<ActiveSkillDistance> m_activeSkillDistanceList;

        void Awake()
        {
            m_activeSkillRangeList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillsRange>().rows;
            m_activeSkillConditionList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillCondition>().rows;
            m_activeSkillAttackTypeList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillAttackType>().rows;
            m_activeSkillDistanceList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillDistance>().rows;
        }
        
        public void Setup( Skill skillInfo )
        {
            // The three labels are cleared at the start. All three are reassigned from the master
            // rows at the end of Setup.
            activeRangeText.text = string.Empty;
            activeDistanceAttackTypeText.text = string.Empty;
            activeConditionText.text = string.Empty;

            skillNameText.text = skillInfo.active.activeSkillName;
            skillLevelText.text = "Lv." + skillInfo.level.ToString();
            // Levels of 5 and above get an extra suffix. For example, level 5 shows "Lv.5"
            // followed by the suffix, while level 4 shows just "Lv.4".
            if(5 <= skillInfo.level)
            {
                skillLevelText.text += "(極)";
            }
            
            var attackInfo = AllUnitComponet.GetSkillAttackAttribute(skillInfo);
            // TypeNone hides the icon instead of asking AllUnitComponet for a texture name.
            if( attackInfo.type != AllUnitComponet.eAttributeType.TypeNone )
            {
               attributeIcon.ChangeTexture( AllUnitComponet.GetAttributeIconName( attackInfo.type ) );
            }
            else
            {
                attributeIcon.gameObject.SetActive( false );
            }

            // Each Find returns the first row whose type code equals the skill's. The distance and
            // attack type names are then joined with a space into one label.
            var condition = m_activeSkillConditionList.Find( j => j.activeSkillConditionType == skillInfo.active.activeSkillConditionType );
            var range = m_activeSkillRangeList.Find( j => j.activeSkillRangeType == skillInfo.active.rangeType );
            var attack = m_activeSkillAttackTypeList.Find( j => j.activeSkillAttackType == skillInfo.active.attackType );
            var distance = m_activeSkillDistanceList.Find( j => j.activeSkillDistanceType == skillInfo.active.distanceType );

            activeRangeText.text = range.activeSkillRangeName;
            activeDistanceAttackTypeText.text = distance.activeSkillDistanceName + " " + attack.activeSkillAttackName;
            activeConditionText.text = condition.activeSkillConditionName;
        }
    }
}
