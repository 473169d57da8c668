/*
 * Fills the gacha tooltip for a battle (active) skill. Awake caches four master tables from
 * MasterService: range, condition, attack type and distance. Setup then resolves the skill's type
 * codes against those cached rows to build its display texts. Because Setup reads the cached
 * lists, it depends on Awake having already run on this object.
 */
namespace Quavibex
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Quavibex.Queries;

    /// <summary>
    /// ガチャのtooltip(戦闘用スキル).
    /// </summary>
    public class GachaTooltipSkillBattle : MonoBehaviour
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
        /// 有効範囲
        /// </summary>
        [SerializeField]
        private Text activeRangeText;

        /// <summary>
        /// 攻撃距離と攻撃タイプ
        /// </summary>
        [SerializeField]
        private Text activeDistanceAttackTypeText;

        /// <summary>
        /// 発動条件
        /// </summary>
        [SerializeField]
        private Text activeConditionText;

        /// <summary>
        /// 属性のアイコン
        /// </summary>
        [SerializeField]
        private AttributeIcon attributeIcon;

        /// <summary>
        /// 有効範囲.
        /// </summary>
        private List<Models.ActiveSkillsRange> m_activeSkillRangeList;

        /// <summary>
        /// 発動条件.
        /// </summary>
        private List<Models.ActiveSkillCondition> m_activeSkillConditionList;

        /// <summary>
        /// 攻撃タイプ.
        /// </summary>
        private List<Models.ActiveSkillAttackType> m_activeSkillAttackTypeList;

        /// <summary>
        /// 攻撃距離.
        /// </summary>
        private List<Models.ActiveSkillDistance> m_activeSkillDistanceList;

        /// <summary>
        /// 起動処理.
        /// </summary>
        private void Awake()
        {
            /// マスタ系
            this.m_activeSkillRangeList = SingletonComponent<MasterService>.Instance.Get<ActiveSkillsRange>().rows;
            // Only the rows lists are kept, so later changes in the master service after Awake are
            // not seen by this tooltip.
            this.m_activeSkillConditionList = SingletonComponent<MasterService>.Instance.Get<ActiveSkillCondition>().rows;
            this.m_activeSkillAttackTypeList = SingletonComponent<MasterService>.Instance.Get<ActiveSkillAttackType>().rows;
            this.m_activeSkillDistanceList = SingletonComponent<MasterService>.Instance.Get<ActiveSkillDistance>().rows;
        }

        /// <summary>
        /// 表示する情報のセット
        /// </summary>
        /// <param name="skillInfo"> 情報.</param>
        public void Setup(Models.Skill skillInfo)
        {
            /// 初期化
            this.activeRangeText.text = string.Empty;
            // The three master-driven texts are blanked first. If a later step throws, they stay
            // empty instead of showing the previous skill's values.
            this.activeDistanceAttackTypeText.text = string.Empty;
            this.activeConditionText.text = string.Empty;

            /// アクティブスキル名
            this.skillNameText.text = skillInfo.active.activeSkillName;
            /// スキルレベル
            this.skillLevelText.text = "Lv." + skillInfo.level.ToString();
            /// 極スキル判定
            if(skillInfo.level >= 5)
            {
                // Level 5 and above get the 極 marker, so level 5 shows "Lv.5(極)" and level 4 shows
                // "Lv.4".
                this.skillLevelText.text += "(極)";
            }
            /// アタックスキルかサポートスキルかで属性の出所が変わる.
            var attackAttribute = AllUnitComponet.GetSkillAttackAttribute(skillInfo);
            /// 属性アイコンのテクスチャ変更
            if(attackAttribute.type != AllUnitComponet.eAttributeType.TypeNone)
            {
                // The icon name comes from the attribute type. This branch only changes the
                // texture; it does not re-activate an icon hidden by an earlier Setup.
                this.attributeIcon.ChangeTexture(AllUnitComponet.GetAttributeIconName(attackAttribute.type));
            }
            else
            {
                // A skill with no attribute hides the icon object entirely instead of leaving a
                // blank icon.
                this.attributeIcon.gameObject.SetActive(false);
            }

            /// 各種マスタから取得する

            /// アクティブスキルの発動条件
            var activeConditionData = this.m_activeSkillConditionList.Find(j => j.activeSkillConditionType == skillInfo.active.activeSkillConditionType);
            /// アクティブスキルの有効範囲
            var activeSkillRangeViewData = this.m_activeSkillRangeList.Find(j => j.activeSkillRangeType == skillInfo.active.rangeType);
            /// アクティブスキルの攻撃タイプ
            var attackType = this.m_activeSkillAttackTypeList.Find(j => j.activeSkillAttackType == skillInfo.active.attackType);
            /// アクティブスキルの攻撃距離
            var distance = this.m_activeSkillDistanceList.Find(j => j.activeSkillDistanceType == skillInfo.active.distanceType);

            // Each text comes from the first master row whose type code equals the skill's code,
            // found through List.Find.
            this.activeRangeText.text = activeSkillRangeViewData.activeSkillRangeName;
            // Distance and attack type share one text with a single space between them, for
            // example a distance name and an attack name give "distanceName attackName".
            this.activeDistanceAttackTypeText.text = distance.activeSkillDistanceName + " " + attackType.activeSkillAttackName;
            this.activeConditionText.text = activeConditionData.activeSkillConditionName;
        }
    }
}
