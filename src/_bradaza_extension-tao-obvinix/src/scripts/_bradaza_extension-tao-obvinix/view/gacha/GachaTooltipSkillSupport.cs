/*
 * Fills the gacha tooltip for a support (passive) skill. Awake blanks the condition and
 * description texts and caches the passive-condition master rows. Setup then writes the name and
 * level, looks up the condition name by type code in those cached rows, and copies the
 * description.
 */
namespace Quavibex
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Quavibex.Queries;

    /// <summary>
    /// ガチャのtooltip(サポートスキル).
    /// </summary>
    public class GachaTooltipSkillSupport : MonoBehaviour
    {
        /// <summary>
        /// スキル名
        /// </summary>
        [SerializeField]
        private Text skillNameText;

        /// <summary>
        /// スキルレベル
        /// </summary>
        [SerializeField]
        private Text skillLevelText;

        /// <summary>
        /// 発動条件
        /// </summary>
        [SerializeField]
        private Text conditionsTypeText;

        /// <summary>
        /// 効果説明文
        /// </summary>
        [SerializeField]
        private Text descriptionText;

        /// <summary>
        /// サポートスキル発動条件.
        /// </summary>
        private List<Models.PassiveSkillConditionsType> m_passiveSkillConditionList;

        /// <summary>
        /// 起動処理.
        /// </summary>
        private void Awake()
        {
            // These are cleared once in Awake, not on each Setup, so repeated Setup calls simply
            // overwrite them.
            this.conditionsTypeText.text = string.Empty;
            this.descriptionText.text = string.Empty;

            /// マスタ系
            this.m_passiveSkillConditionList = SingletonComponent<MasterService>.Instance.Get<PassiveSkillConditionsType>().rows;
        }

        /// <summary>
        /// 表示する情報のセット
        /// </summary>
        /// <param name="skillInfo"> 情報.</param>
        public void Setup(Models.Skill skillInfo)
        {

            /// サポートスキル名
            this.skillNameText.text = skillInfo.passive.passiveSkillName;
            /// スキルレベル
            this.skillLevelText.text = "Lv." + skillInfo.level.ToString();
            /// 極スキル判定
            if (skillInfo.level >= 5)
            {
                // This uses the same level-5 threshold for the 極 marker as the battle-skill
                // tooltip.
                this.skillLevelText.text += "(極)";
            }

            /// サポートスキルの発動条件
            var passiveConditionData = this.m_passiveSkillConditionList.Find(j => j.passiveSkillConditionsType == skillInfo.passive.passiveSkillConditionType);
            // Uses the first cached condition row whose type equals the skill's
            // passiveSkillConditionType.
            this.conditionsTypeText.text = passiveConditionData.passiveSkillConditionsName;

            // The description is taken straight from the skill model, not from the master table.
            this.descriptionText.text = skillInfo.passive.passiveSkillDescription;
        }
    }
}
