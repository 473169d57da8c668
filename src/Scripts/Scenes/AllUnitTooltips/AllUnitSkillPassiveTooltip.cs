/*
 * Fills a passive skill tooltip with the name, the level (with a suffix from level 5 up), the
 * activation condition name looked up in master data, and the description. Awake blanks the
 * condition and description texts and caches the condition table, so Setup depends on it having
 * run.
 */
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class AllUnitSkillPassiveTooltip : MonoBehaviour
    {
        [SerializeField]
        private Text skillNameText;

        [SerializeField]
        private Text skillLevelText;

        [SerializeField]
        private Text conditionsTypeText;

        [SerializeField]
        private Text descriptionText;

        /// <summary>
        /// Condition rows are cached once and searched on each Setup.
        /// </summary>
        private List<PassiveSkillConditionsType> m_passiveSkillConditionList;

        void Awake()
        {
            conditionsTypeText.text = string.Empty;
            descriptionText.text = string.Empty;

            m_passiveSkillConditionList = SingletonComponent<MasterService>.Instance.Get<Queries.PassiveSkillConditionsType>().rows;
        }

        public void Setup( Skill skillInfo )
        {
            skillNameText.text = skillInfo.passive.passiveSkillName;
            skillLevelText.text = "Lv." + skillInfo.level.ToString();
            // Same level rule as the active tooltip: 5 or more adds the suffix after "Lv." and the
            // number.
            if(5 <= skillInfo.level)
            {
                skillLevelText.text += "(極)";
            }
            // The first row whose condition type equals the skill's passiveSkillConditionType
            // supplies the label text.
            var conditions = m_passiveSkillConditionList.Find( j => j.passiveSkillConditionsType == skillInfo.passive.passiveSkillConditionType );
            conditionsTypeText.text = conditions.passiveSkillConditionsName;
            descriptionText.text = skillInfo.passive.passiveSkillDescription;
        }
    }
}
