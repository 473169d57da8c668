/*
 * Fills a card's skill detail panel: card name and level, the equipped active and passive skill
 * slots with icons and hover tooltips, the weapon attack attribute and the seven defence attribute
 * values. Setup takes a card and runs a fixed sequence: it blanks the skill slots, fills them from
 * the equipped skills, then draws attack and defence from the card. The owning view can later call
 * SetPassiveDefault or the two-argument SetPassiveSkill to show how the numbers would change if
 * one passive skill replaced another. Both read the card stored by the last Setup. Awake registers
 * the pointer enter and exit handlers once, and they read whichever skills were stored most
 * recently.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Quavibex.Models;
using Quavibex.Commands;
using Skill = Quavibex.Models.Skill;

namespace Quavibex
{
    public class AllUnitSkillCharDetailPanel : MonoBehaviour
    {
        static class Constants
        {
            public const string TypeCondition = "発動条件：{0}";   // 発動条件
            public const string TypeRange = "範囲：{0}";         // 範囲
            public const string TypeAttackDistance = "{0}{1}{2}";   // 攻撃距離
        }

        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text levelText;

        [SerializeField]
        private Text activeNameText;
        [SerializeField]
        private Text activeLevelText;
        [SerializeField]
        private GameObject activeIconBase;

        [SerializeField]
        private Text passiveNameText;
        [SerializeField]
        private Text passiveLevelText;
        [SerializeField]
        private GameObject passiveIconBase;

        [SerializeField]
        private GameObject skillActiveIconPrefab;
        [SerializeField]
        private GameObject skillPassiveIconPrefab;

        [SerializeField]
        private Text attributeAttackText;
        /// <summary>
        /// One Text per attribute for the current defence values. changeDefenceTexts holds the
        /// matching fields for the change display, which only the two-argument SetPassiveSkill
        /// fills.
        /// </summary>
        [SerializeField]
        private AttributeTexts defenceTexts;

        /// <summary>
        /// Text for the attack change display. Only the two-argument SetPassiveSkill fills it, and
        /// SetPassiveDefault empties it.
        /// </summary>
        [SerializeField]
        private Text changeAttributeAttackText;
        [SerializeField]
        private AttributeTexts changeDefenceTexts;

        [SerializeField]
        private GameObject attackIconBase;
        [SerializeField]
        private AttributeIcon attributeIconPrefab;

        [SerializeField]
        private MouseOverArea activeSkill;
        [SerializeField]
        private MouseOverArea passiveSkill;
        [SerializeField]
        private AllUnitSkillActiveTooltipForChange tooltipActiveSkill;
        [SerializeField]
        private AllUnitSkillPassiveTooltipForChange tooltipPassiveSkill;

        private string m_attackText;

        /// <summary>
        /// The card passed to the last Setup, which every display method reads. Setup must run
        /// before SetPassiveDefault or the two-argument SetPassiveSkill.
        /// </summary>
        private Card m_cardInfo;

        /// <summary>
        /// Equipped skills found by CreateSkillInfo or set through the one-argument setters. The
        /// hover handlers pass them to the tooltips, and they stay null when no matching skill is
        /// equipped.
        /// </summary>
        private Skill m_activeSkill = null;
        private Skill m_passiveSkill = null;

        /// <summary>
        /// Components on the icons currently instantiated under the icon bases. SetBlank only
        /// disables them, and they are replaced whenever a new icon is created.
        /// </summary>
        private AllUnitSkillActiveIcon m_activeSkillIcon = null;
        private AllUnitSkillPassiveIcon m_passiveSkillIcon = null;

        /// <summary>
        /// Groups one Text per attribute so a whole display can be assigned as one block in the
        /// inspector. It is marked Serializable so Unity shows and stores it.
        /// </summary>
        [Serializable]
        private class AttributeTexts
        {
            public Text fireText;
            public Text waterText;
            public Text windText;
            public Text thunderText;
            public Text earthText;
            public Text holyText;
            public Text darkText;
        }

        void Awake()
        {
            Initialized();
        }

        /// <summary>
        /// Registers the hover handlers on the two slot areas. Because it runs from Awake, the
        /// handlers exist before any Setup and are registered once per instance.
        /// </summary>
        private void Initialized()
        {
            activeSkill.SetOnPointEnterDelegate(OnActiveSkillMouseEvent);
            activeSkill.SetOnPointExitDelegate(OffActiveSkillMouseEvent);
            passiveSkill.SetOnPointEnterDelegate(OnPassiveSkillMouseEvent);
            passiveSkill.SetOnPointExitDelegate(OffPassiveSkillMouseEvent);          
        }

        /// <summary>
        /// Order matters here. SetBlank resets the slots before CreateSkillInfo refills them, so a
        /// card with no equipped passive shows "--" rather than the previous card's values.
        /// SetPassiveDefault runs last, which clears any earlier preview.
        /// </summary>
        public void Setup(Card card)
        {
            m_cardInfo = card;

            nameText.text = m_cardInfo.cardName;
            levelText.text = m_cardInfo.level.ToString();

            SetBlank();
            CreateSkillInfo();
            SetAbility();
            SetAttackIcon();
            SetPassiveDefault();
        }

        /// <summary>
        /// Only the labels are reset, and existing icons are disabled, not destroyed. An icon
        /// reappears only when SetActiveSkill or SetPassiveSkill builds a new one.
        /// </summary>
        private void SetBlank()
        {
            activeNameText.text = "--";
            activeLevelText.text = "--";
            passiveNameText.text = "--";
            passiveLevelText.text = "--";

            if (m_activeSkillIcon != null)
            {
                m_activeSkillIcon.SetIconEnabled(false);
            }

            if (m_passiveSkillIcon != null)
            {
                m_passiveSkillIcon.SetIconEnabled(false);
            }
        }

        private void CreateSkillInfo()
        {
            // With a null list the method returns before the stored skills are reset.
            // m_activeSkill and m_passiveSkill then keep the values from any earlier call while
            // the labels stay "--".
            if (m_cardInfo.skillList == null)
            {
                return;
            }

            m_activeSkill = null;
            m_passiveSkill = null;

            // Only skills with equipStatus 1 count. A skill with an active part goes to the active
            // slot even if it also has a passive part. If several equipped skills fit one slot,
            // each call replaces the previous icon, so the last one in the list is shown.
            foreach (var skill in m_cardInfo.skillList)
            {
                if (skill.equipStatus == 1)
                {
                    if (skill.active != null)
                    {
                        SetActiveSkill(skill);
                    }
                    else if (skill.passive != null)
                    {
                        SetPassiveSkill(skill);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the active slot for one skill. skill.active must be non-null because its name
        /// is read. The method is public, so the slot can be set without a full Setup.
        /// </summary>
        public void SetActiveSkill(Skill skill)
        {
            m_activeSkill = skill;

            // アクティブスキル再読み込み
            foreach (Transform t in activeIconBase.transform)
            {
                // Destroy takes effect at the end of the frame, so the old children are still
                // attached when the new icon is added below.
                Destroy(t.gameObject);
            }

            var activeSkillIcon = Instantiate(skillActiveIconPrefab);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // base instead of its world placement.
            activeSkillIcon.transform.SetParent(activeIconBase.transform, false);
            // The prefab must carry AllUnitSkillActiveIcon. GetComponent returns null otherwise,
            // and the Setup call on the next line would throw.
            m_activeSkillIcon = activeSkillIcon.GetComponent<AllUnitSkillActiveIcon>();
            m_activeSkillIcon.Setup( skill);
            m_activeSkillIcon.SetIconEnabled(true);

            activeNameText.text = skill.active.activeSkillName;
            activeLevelText.text = skill.level.ToString();
        }

        /// <summary>
        /// Same steps as SetActiveSkill, for the passive slot; skill.passive must be non-null. The
        /// two-argument overload of the same name does not touch the slot and only previews
        /// numbers.
        /// </summary>
        public void SetPassiveSkill(Skill skill)
        {
            m_passiveSkill = skill;

            // パッシブスキル再読み込み
            foreach (Transform t in passiveIconBase.transform)
            {
                Destroy(t.gameObject);
            }

            var passiveSkillIcon = Instantiate(skillPassiveIconPrefab);
            passiveSkillIcon.transform.SetParent(passiveIconBase.transform, false);
            m_passiveSkillIcon = passiveSkillIcon.GetComponent<AllUnitSkillPassiveIcon>();
            m_passiveSkillIcon.Setup(skill);
            m_passiveSkillIcon.SetIconEnabled(true);

            passiveNameText.text = skill.passive.passiveSkillName;
            passiveLevelText.text = skill.level.ToString();
        }

        /// <summary>
        /// Fills the tooltip from m_activeSkill, the equipped active skill stored by the last Setup
        /// or SetActiveSkill. That field is null when none is equipped.
        /// </summary>
        private void OnActiveSkillMouseEvent()
        {
            tooltipActiveSkill.gameObject.SetActive(true);
            tooltipActiveSkill.Setup(m_activeSkill);
        }

        private void OffActiveSkillMouseEvent()
        {
            tooltipActiveSkill.gameObject.SetActive(false);
        }

        /// <summary>
        /// Passive counterpart of the handler above, using m_passiveSkill.
        /// </summary>
        private void OnPassiveSkillMouseEvent()
        {
            tooltipPassiveSkill.gameObject.SetActive(true);
            tooltipPassiveSkill.Setup(m_passiveSkill);
        }

        private void OffPassiveSkillMouseEvent()
        {
            tooltipPassiveSkill.gameObject.SetActive(false);
        }

        private void SetAbility()
        {

        }

        /// <summary>
        /// Shows the attack attribute only when the card has a weapon and its attack attribute type
        /// is not TypeNone. In both other cases the value reads "--" and the icon base is hidden.
        /// </summary>
        private void SetAttackIcon()
        {
            if (AllUnitComponet.CheckEquipmentsWeapon(m_cardInfo))
            {
                var attackAttribute = AllUnitComponet.GetCardAttackAttribute(m_cardInfo);

                if (attackAttribute.type != AllUnitComponet.eAttributeType.TypeNone)
                {
                    attributeAttackText.text = attackAttribute.num.ToString();

                    attackIconBase.SetActive(true);
                    // Reuses an AttributeIcon already under the base from an earlier call instead
                    // of adding another. The base is activated just before the lookup.
                    var atttibuteIcon = attackIconBase.GetComponentInChildren<AttributeIcon>();
                    if (atttibuteIcon == null)
                    {
                        atttibuteIcon = Instantiate(attributeIconPrefab);
                        // The icon is attached keeping its world placement, so its local position
                        // and scale are set explicitly right after: centred on the base and scaled
                        // to 0.72.
                        atttibuteIcon.transform.SetParent(attackIconBase.transform);
                        atttibuteIcon.transform.localPosition = Vector3.zero;
                        atttibuteIcon.transform.localScale = new Vector2(0.72f, 0.72f);
                    }

                    // On reuse only the texture changes; the icon name comes from the attribute
                    // type.
                    atttibuteIcon.ChangeTexture(AllUnitComponet.GetAttributeIconName(attackAttribute.type));
                }
                else
                {
                    attributeAttackText.text = "--";
                    attackIconBase.SetActive(false);
                }
            }
            else
            {
                attributeAttackText.text = "--";
                attackIconBase.SetActive(false);
            }
        }

        /// <summary>
        /// Resets the display to the card's own values without any preview. Defence shows the
        /// card's values only when CheckEquipmentsOther passes; otherwise all seven read "0". Every
        /// change text is emptied and the value colors go back to white. Called by Setup, by the
        /// owning view when an active skill is selected, and at the start of the two-argument
        /// SetPassiveSkill.
        /// </summary>
        public void SetPassiveDefault()
        {
            if (AllUnitComponet.CheckEquipmentsOther(m_cardInfo))
            {
                // 武器以外の時、選択中表示
                defenceTexts.fireText.text = m_cardInfo.defenseFire.ToString();
                defenceTexts.waterText.text = m_cardInfo.defenseWater.ToString();
                defenceTexts.windText.text = m_cardInfo.defenseWind.ToString();
                defenceTexts.thunderText.text = m_cardInfo.defenseThunder.ToString();
                defenceTexts.earthText.text = m_cardInfo.defenseEarth.ToString();
                defenceTexts.holyText.text = m_cardInfo.defenseHoly.ToString();
                defenceTexts.darkText.text = m_cardInfo.defenseDark.ToString();
            }
            else
            {
                defenceTexts.fireText.text = "0";
                defenceTexts.waterText.text = "0";
                defenceTexts.windText.text = "0";
                defenceTexts.thunderText.text = "0";
                defenceTexts.earthText.text = "0";
                defenceTexts.holyText.text = "0";
                defenceTexts.darkText.text = "0";
            }

            // Clearing the change texts and colors here undoes whatever a previous preview drew,
            // so each preview starts from the plain card display.
            changeAttributeAttackText.text = String.Empty;
            changeDefenceTexts.fireText.text = String.Empty;
            changeDefenceTexts.waterText.text = String.Empty;
            changeDefenceTexts.windText.text = String.Empty;
            changeDefenceTexts.thunderText.text = String.Empty;
            changeDefenceTexts.earthText.text = String.Empty;
            changeDefenceTexts.holyText.text = String.Empty;
            changeDefenceTexts.darkText.text = String.Empty;

            attributeAttackText.color = Color.white;

            defenceTexts.fireText.color = Color.white;
            defenceTexts.waterText.color = Color.white;
            defenceTexts.windText.color = Color.white;
            defenceTexts.thunderText.color = Color.white;
            defenceTexts.earthText.color = Color.white;
            defenceTexts.holyText.color = Color.white;
            defenceTexts.darkText.color = Color.white;
        }

        /// <summary>
        /// Previews replacing beforeSkill (the equipped passive, or null) with afterSkill. Each
        /// value is the card's value minus beforeSkill's bonus plus afterSkill's. Example:
        /// defenseFire 30, before 10, after 15 gives 30 - 10 + 15 = 35, which is passed to
        /// SetParamText and SetChangeParamBaseText along with the original 30. A null beforeSkill
        /// counts as 0. afterSkill and its passive must be non-null because their defence fields
        /// are read directly.
        /// </summary>
        public void SetPassiveSkill(Skill beforeSkill ,Skill afterSkill)
        {
            SetPassiveDefault();

            // The attack preview uses the same weapon and TypeNone checks as SetAttackIcon and
            // only the attack field of the card's own attack attribute. Example: fire attack 50,
            // before attackFire 5, after attackFire 8 gives 50 - 5 + 8 = 53.
            if (AllUnitComponet.CheckEquipmentsWeapon(m_cardInfo))
            {
                var attackAttribute = AllUnitComponet.GetCardAttackAttribute(m_cardInfo);

                if (attackAttribute.type != AllUnitComponet.eAttributeType.TypeNone)
                {
                    AllUnitComponet.SetParamText(attributeAttackText, attackAttribute.num, attackAttribute.num - GetSkillAttributeAttackNum(beforeSkill, attackAttribute.type) + GetSkillAttributeAttackNum(afterSkill, attackAttribute.type));

                    AllUnitComponet.SetChangeParamBaseText(changeAttributeAttackText, attackAttribute.num, attackAttribute.num - GetSkillAttributeAttackNum(beforeSkill, attackAttribute.type) + GetSkillAttributeAttackNum(afterSkill, attackAttribute.type));
                }
                else
                {
                    changeAttributeAttackText.text = string.Empty;
                }
            }
            else
            {
                changeAttributeAttackText.text = string.Empty;
            }

            //防御属性変化
            AllUnitComponet.SetParamText(defenceTexts.fireText, m_cardInfo.defenseFire, m_cardInfo.defenseFire - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeFire) + afterSkill.passive.defenseFire);
            AllUnitComponet.SetParamText(defenceTexts.waterText, m_cardInfo.defenseWater, m_cardInfo.defenseWater - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeWater) + afterSkill.passive.defenseWater);
            AllUnitComponet.SetParamText(defenceTexts.windText, m_cardInfo.defenseWind, m_cardInfo.defenseWind - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeWind) + afterSkill.passive.defenseWind);
            AllUnitComponet.SetParamText(defenceTexts.thunderText, m_cardInfo.defenseThunder, m_cardInfo.defenseThunder - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeThunder) + afterSkill.passive.defenseThunder);
            AllUnitComponet.SetParamText(defenceTexts.earthText, m_cardInfo.defenseEarth, m_cardInfo.defenseEarth - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeEarth) + afterSkill.passive.defenseEarth);
            AllUnitComponet.SetParamText(defenceTexts.holyText, m_cardInfo.defenseHoly, m_cardInfo.defenseHoly - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeHoly) + afterSkill.passive.defenseHoly);
            AllUnitComponet.SetParamText(defenceTexts.darkText, m_cardInfo.defenseDark, m_cardInfo.defenseDark - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeDark) + afterSkill.passive.defenseDark);

            // The same seven predicted values are computed again for the change texts, so any
            // change to the formula must be made in both blocks.
            AllUnitComponet.SetChangeParamBaseText(changeDefenceTexts.fireText, m_cardInfo.defenseFire, m_cardInfo.defenseFire - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeFire) + afterSkill.passive.defenseFire);
            AllUnitComponet.SetChangeParamBaseText(changeDefenceTexts.waterText, m_cardInfo.defenseWater, m_cardInfo.defenseWater - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeWater) + afterSkill.passive.defenseWater);
            AllUnitComponet.SetChangeParamBaseText(changeDefenceTexts.windText, m_cardInfo.defenseWind, m_cardInfo.defenseWind - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeWind) + afterSkill.passive.defenseWind);
            AllUnitComponet.SetChangeParamBaseText(changeDefenceTexts.thunderText, m_cardInfo.defenseThunder, m_cardInfo.defenseThunder - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeThunder) + afterSkill.passive.defenseThunder);
            AllUnitComponet.SetChangeParamBaseText(changeDefenceTexts.earthText, m_cardInfo.defenseEarth, m_cardInfo.defenseEarth - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeEarth) + afterSkill.passive.defenseEarth);
            AllUnitComponet.SetChangeParamBaseText(changeDefenceTexts.holyText, m_cardInfo.defenseHoly, m_cardInfo.defenseHoly - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeHoly) + afterSkill.passive.defenseHoly);
            AllUnitComponet.SetChangeParamBaseText(changeDefenceTexts.darkText, m_cardInfo.defenseDark, m_cardInfo.defenseDark - GetEquipmentAttributeNum(beforeSkill, AllUnitComponet.eAttributeType.TypeDark) + afterSkill.passive.defenseDark);
        }

        /// <summary>
        /// Returns a skill's passive defence bonus for one attribute. A null skill, or a type
        /// outside the seven attributes such as TypeNone, gives 0. A non-null skill is expected to
        /// have a passive part.
        /// </summary>
        private long GetEquipmentAttributeNum(Skill skill, AllUnitComponet.eAttributeType type)
        {
            long num = 0;

            if(skill != null)
            {
                switch(type)
                {
                    case AllUnitComponet.eAttributeType.TypeFire:
                        num = skill.passive.defenseFire;
                        break;
                    case AllUnitComponet.eAttributeType.TypeWater:
                        num = skill.passive.defenseWater;
                        break;
                    case AllUnitComponet.eAttributeType.TypeWind:
                        num = skill.passive.defenseWind;
                        break;
                    case AllUnitComponet.eAttributeType.TypeThunder:
                        num = skill.passive.defenseThunder;
                        break;
                    case AllUnitComponet.eAttributeType.TypeEarth:
                        num = skill.passive.defenseEarth;
                        break;
                    case AllUnitComponet.eAttributeType.TypeHoly:
                        num = skill.passive.defenseHoly;
                        break;
                    case AllUnitComponet.eAttributeType.TypeDark:
                        num = skill.passive.defenseDark;
                        break;
                    default:
                        break;
                }
            }

            return num;
        }

        /// <summary>
        /// Same mapping as GetEquipmentAttributeNum but for the passive attack bonuses. The attack
        /// preview therefore swaps only the bonus for the card's own attack attribute.
        /// </summary>
        private long GetSkillAttributeAttackNum(Skill skill, AllUnitComponet.eAttributeType type)
        {
            long num = 0;

            if (skill != null)
            {
                switch (type)
                {
                    case AllUnitComponet.eAttributeType.TypeFire:
                        num = skill.passive.attackFire;
                        break;
                    case AllUnitComponet.eAttributeType.TypeWater:
                        num = skill.passive.attackWater;
                        break;
                    case AllUnitComponet.eAttributeType.TypeWind:
                        num = skill.passive.attackWind;
                        break;
                    case AllUnitComponet.eAttributeType.TypeThunder:
                        num = skill.passive.attackThunder;
                        break;
                    case AllUnitComponet.eAttributeType.TypeEarth:
                        num = skill.passive.attackEarth;
                        break;
                    case AllUnitComponet.eAttributeType.TypeHoly:
                        num = skill.passive.attackHoly;
                        break;
                    case AllUnitComponet.eAttributeType.TypeDark:
                        num = skill.passive.attackDark;
                        break;
                    default:
                        break;
                }
            }

            return num;
        }
    }
}
