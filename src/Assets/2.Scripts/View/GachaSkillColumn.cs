/*
 * Fills one gacha skill row from a Skill model. Awake caches four master tables (range, condition,
 * attack type, distance) from MasterService, and SetUp later matches the active skill's type codes
 * against those cached rows to build the label texts. A row shows either an active skill with its
 * three label groups or a passive skill with those groups hidden.
 */
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class GachaSkillColumn : MonoBehaviour
    {
        [SerializeField] private GameObject skillIcon;
        [SerializeField] private GachaSkillIcon skillIconPrefab;

        [SerializeField] private Text skillName;
        [SerializeField] private Text skillLevel;

        [SerializeField] private Text skillDescription; //スキル説明テキスト

        [SerializeField] private Types skillConditionType;
        [SerializeField] private Types skillRange;
        [SerializeField] private Types skilType;

        private List<ActiveSkillsRange> m_activeSkillRangeList;
        private List<ActiveSkillCondition> m_activeSkillConditionList;
        private List<ActiveSkillAttackType> m_activeSkillAttackTypeList;
        private List<ActiveSkillDistance> m_activeSkillDistanceList;

        /// <summary>
        /// Pairs a label's container object, which is shown or hidden depending on the skill kind,
        /// with the Text that receives the matched master name.
        /// </summary>
        [System.Serializable]
        public class Types
        {
            [SerializeField] public GameObject obj;
            [SerializeField] public Text text;
        }

        private void Awake()
        {
            // Awake runs when the column is instantiated, so these lists are filled before the
            // list view calls SetUp on the new instance.
            m_activeSkillRangeList = SingletonComponent<MasterService> .Instance.Get<Queries.ActiveSkillsRange>().rows;
            m_activeSkillConditionList = SingletonComponent<MasterService> .Instance.Get<Queries.ActiveSkillCondition>().rows;
            m_activeSkillAttackTypeList = SingletonComponent<MasterService> .Instance.Get<Queries.ActiveSkillAttackType>().rows;
            m_activeSkillDistanceList = SingletonComponent<MasterService> .Instance.Get<Queries.ActiveSkillDistance>().rows;
        }

        public void SetUp(Skill skillInfo)
        {
            // A new icon is created on each SetUp call and parented under the skillIcon container
            // without keeping its world position, so the container decides its layout.
            var gachaSkillIcon = Instantiate(skillIconPrefab);
            gachaSkillIcon.gameObject.transform.SetParent(skillIcon.transform, false);
            gachaSkillIcon.Setup(skillInfo);

            skillLevel.text = skillInfo.level.ToString();

            if (skillInfo.active != null)
            {
                skillName.text = skillInfo.active.activeSkillName;
                skillDescription.text = skillInfo.active.activeSkillDescription != null ? skillInfo.active.activeSkillDescription : string.Empty;

                // Each lookup takes the first cached master row whose type code equals the skill's
                // code.
                var activeSkillCondition = m_activeSkillConditionList.Find(j => j.activeSkillConditionType == skillInfo.active.activeSkillConditionType);
                var activeSkillsRange = m_activeSkillRangeList.Find(j => j.activeSkillRangeType == skillInfo.active.rangeType);
                var activeSkillAttackType = m_activeSkillAttackTypeList.Find(j => j.activeSkillAttackType == skillInfo.active.attackType);
                var activeSkillDistance = m_activeSkillDistanceList.Find(j => j.activeSkillDistanceType == skillInfo.active.distanceType);

                skillConditionType.obj.SetActive(true);
                skillRange.obj.SetActive(true);
                skilType.obj.SetActive(true);

                skillConditionType.text.text = activeSkillCondition.activeSkillConditionName;
                skillRange.text.text = activeSkillsRange.activeSkillRangeName;
                // The type label joins the kind, the distance name and the attack name with
                // spaces; skillType 1 gives the attack word, and any other value gives the
                // recovery word.
                skilType.text.text = (skillInfo.active.skillType == 1 ? "攻撃" : "回復") + " " + activeSkillDistance.activeSkillDistanceName + " " + activeSkillAttackType.activeSkillAttackName;
            }
            else if (skillInfo.passive != null)
            {
                skillName.text = skillInfo.passive.passiveSkillName;
                skillDescription.text = skillInfo.passive.passiveSkillDescription != null ? skillInfo.passive.passiveSkillDescription : string.Empty;
                // Passive skills carry no condition, range or type data, so the three label groups
                // are hidden. When neither active nor passive is set, only the icon and level are
                // filled.
                skillConditionType.obj.SetActive(false);
                skillRange.obj.SetActive(false);
                skilType.obj.SetActive(false);
            }
        }
    }
}
