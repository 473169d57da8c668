/*
 * Shows a card's attack attribute and its seven elemental defence values, and previews how those
 * values change when one skill is replaced by another. Setup stores the card, builds the attack
 * attribute icons with SetAttackIcon, then calls SetDefault. SetAttackIcon also caches the
 * resulting attack text in m_attackText. SetActiveSkill, SetPassiveSkill and NoSlectSkill each
 * start from SetDefault, and the first two then restore the cached attack text. Because they all
 * read m_cardInfo and m_attackText, Setup must run before any of them.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class AllUnitSkillCharDetailAttributeView : MonoBehaviour
    {
        // 攻撃
        [SerializeField]
        private Text attributeAttackText;
        // 攻撃(変化)
        [SerializeField]
        private Text attributeAttackChangeText;

        // 防御
        // 火
        [SerializeField]
        private Text defenceFireText;
        // 水
        [SerializeField]
        private Text defenceWaterText;
        // 風
        [SerializeField]
        private Text defenceWindText;
        // 雷
        [SerializeField]
        private Text defenceThunderText;
        // 地
        [SerializeField]
        private Text defenceEarthText;
        // 光
        [SerializeField]
        private Text defenceHolyText;
        // 闇
        [SerializeField]
        private Text defenceDarkText;
        // 火（変化）
        [SerializeField]
        private Text changeDefenceFireText;
        // 水（変化）
        [SerializeField]
        private Text changeDefenceWaterText;
        // 風（変化）
        [SerializeField]
        private Text changeDefenceWindText;
        // 雷（変化）
        [SerializeField]
        private Text changeDefenceThunderText;
        // 地（変化）
        [SerializeField]
        private Text changeDefenceEarthText;
        // 闇（変化）
        [SerializeField]
        private Text changeDefenceDarkText;
        // 光（変化）
        [SerializeField]
        private Text changeDefenceHolyText;

        // アイコン基底
        [SerializeField]
        GameObject attackIconBase;
        // アイコン基底(変化)
        [SerializeField]
        GameObject attackChangeIconBase;
        // アイコンプレファブ
        [SerializeField]
        AttributeIcon attributeIconPrefab;
        /// <summary>
        /// Attack text captured at the end of SetAttackIcon: either the attribute number or "--".
        /// SetDefault overwrites the change label with "--", so SetActiveSkill and SetPassiveSkill
        /// restore the label from this field.
        /// </summary>
        private string m_attackText;
        /// <summary>
        /// Card read by every method here. It is null until Setup stores it.
        /// </summary>
        private Card m_cardInfo;

        /// <summary>
        /// Order matters. SetAttackIcon must run first so that m_attackText captures the attack
        /// value before SetDefault resets the change label to "--".
        /// </summary>
        public void Setup(Card card)
        {
            m_cardInfo = card;
            SetAttackIcon();
            SetDefault();
        }


        /// <summary>
        /// Used when no skill is selected. It only resets the defences and the change-side attack
        /// display. The left-side attack icon and m_attackText stay as Setup left them.
        /// </summary>
        public void NoSlectSkill()
        {
            SetDefault();
        }


        /// <summary>
        /// An attack attribute is shown only when CheckEquipmentsWeapon is true and the card's
        /// attack attribute type is not TypeNone. In that case both labels show the number and both
        /// icon bases get an icon. In every other case both labels read "--" and both icon bases
        /// are hidden.
        /// </summary>
        private void SetAttackIcon()
        {
            if (AllUnitComponet.CheckEquipmentsWeapon(m_cardInfo) == true)
            {
                // The returned value carries both the element type, which picks the icon texture,
                // and the number shown in the two labels.
                var atkAttribute =AllUnitComponet.GetCardAttackAttribute(m_cardInfo);
               
                if ( atkAttribute.type != AllUnitComponet.eAttributeType.TypeNone)
                {
                    attributeAttackText.text = atkAttribute.num.ToString();
                    attackIconBase.SetActive(true);


                    // Two separate icon instances are created because each GameObject can have
                    // only one parent. SetParent keeps the world transform by default, so the
                    // local position and scale are reset afterwards to sit the icon at its base's
                    // origin at natural size.
                    var iconObject = GameObject.Instantiate(attributeIconPrefab) as AttributeIcon;
                    iconObject.transform.SetParent(attackIconBase.transform);
                    iconObject.transform.localPosition = Vector3.zero;
                    iconObject.transform.localScale = Vector3.one;
                    iconObject.ChangeTexture(AllUnitComponet.GetAttributeIconName(atkAttribute.type));

                    attributeAttackChangeText.text = atkAttribute.num.ToString();
                    attackChangeIconBase.SetActive(true);
                    var iconObjectChange = GameObject.Instantiate(attributeIconPrefab) as AttributeIcon;
                    iconObjectChange.transform.SetParent(attackChangeIconBase.transform);
                    iconObjectChange.transform.localPosition = Vector3.zero;
                    iconObjectChange.transform.localScale = Vector3.one;
                    iconObjectChange.ChangeTexture(AllUnitComponet.GetAttributeIconName(atkAttribute.type));
                }
                else
                {
                    attributeAttackText.text = "--";
                    attackIconBase.SetActive(false);
                    attributeAttackChangeText.text = "--";
                    attackChangeIconBase.SetActive(false);
                }
            }
            else
            {
                attributeAttackText.text = "--";
                attackIconBase.SetActive(false);
                attributeAttackChangeText.text = "--";
                attackChangeIconBase.SetActive(false);
            }
            // The cache is read back from the label itself, so it holds whichever branch above
            // ran: the number or "--".
            m_attackText = attributeAttackChangeText.text;
        }


        /// <summary>
        /// Defence labels show the card's values only when CheckEquipmentsOther is true; otherwise
        /// each shows "0". It then empties the change labels, whitens the value labels, and hides
        /// the change-side attack icon with "--". Callers that want the attack shown re-enable it
        /// afterwards.
        /// </summary>
        private void SetDefault()
        {
            if( AllUnitComponet.CheckEquipmentsOther(m_cardInfo)== true )
            {
                defenceFireText.text =m_cardInfo.defenseFire.ToString();
                defenceWaterText.text =m_cardInfo.defenseWater.ToString();
                defenceWindText.text =m_cardInfo.defenseWind.ToString();
                defenceThunderText.text =m_cardInfo.defenseThunder.ToString();
                defenceEarthText.text =m_cardInfo.defenseEarth.ToString();
                defenceHolyText.text =m_cardInfo.defenseHoly.ToString();
                defenceDarkText.text =m_cardInfo.defenseDark.ToString();
            }
            else
            {
                defenceFireText.text ="0";
                defenceWaterText.text ="0";
                defenceWindText.text ="0";
                defenceThunderText.text ="0";
                defenceEarthText.text ="0";
                defenceHolyText.text ="0";
                defenceDarkText.text ="0";
            }
            // The change labels are cleared here so a previous passive-skill preview does not
            // linger.
            changeDefenceFireText.text = string.Empty;
            changeDefenceWaterText.text =string.Empty;
            changeDefenceWindText.text =string.Empty;
            changeDefenceThunderText.text =string.Empty;
            changeDefenceEarthText.text =string.Empty;
            changeDefenceHolyText.text =string.Empty;
            changeDefenceDarkText.text = string.Empty;

            defenceFireText.color = Color.white;
            defenceWaterText.color = Color.white;
            defenceWindText.color = Color.white;
            defenceThunderText.color = Color.white;
            defenceEarthText.color = Color.white;
            defenceHolyText.color = Color.white;
            defenceDarkText.color = Color.white;

            // Only the change-side attack display is reset. The left-side display built by
            // SetAttackIcon is not touched.
            attackChangeIconBase.SetActive(false);
            attributeAttackChangeText.text = "--";
        }

        /// <summary>
        /// Only the attack change display is restored. The defences remain exactly as SetDefault
        /// set them.
        /// </summary>
        public void SetActiveSkill()
        {
            SetDefault();
            attackChangeIconBase.SetActive(true);
            attributeAttackChangeText.text = m_attackText;
        }

        /// <summary>
        /// Previews replacing beforeSkill with afterSkill. For each element, the new value is the
        /// current value, minus beforeSkill's passive defence, plus afterSkill's passive defence.
        /// Example: fire defence 30, before 10, after 5 gives 30 − 10 + 5 = 25. beforeSkill may be
        /// null and then counts as 0, but afterSkill.passive is dereferenced directly.
        /// </summary>
        public void SetPassiveSkill(Skill beforeSkill,Skill afterSkill)
        {
            // SetDefault runs first so colours and change labels start clean before the
            // per-element calls below write them.
            SetDefault();
            attackChangeIconBase.SetActive(true);
            attributeAttackChangeText.text = m_attackText;
            // Casting afterSkill's passive values to long keeps the arithmetic in long, matching
            // GetEquipmentAttributeNum's return type.
            AllUnitComponet.SetParamText(defenceFireText, m_cardInfo.defenseFire, (m_cardInfo.defenseFire - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeFire)) + (long)afterSkill.passive.defenseFire);
            AllUnitComponet.SetParamText(defenceWaterText, m_cardInfo.defenseWater, (m_cardInfo.defenseWater - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeWater)) +  (long)afterSkill.passive.defenseWater);
            AllUnitComponet.SetParamText(defenceWindText, m_cardInfo.defenseWind, (m_cardInfo.defenseWind - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeWind)) +  (long)afterSkill.passive.defenseWind);
            AllUnitComponet.SetParamText(defenceThunderText, m_cardInfo.defenseThunder, (m_cardInfo.defenseThunder - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeThunder))+  (long)afterSkill.passive.defenseThunder);
            AllUnitComponet.SetParamText(defenceEarthText, m_cardInfo.defenseEarth, (m_cardInfo.defenseEarth - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeEarth)) +  (long)afterSkill.passive.defenseEarth);
            AllUnitComponet.SetParamText(defenceHolyText, m_cardInfo.defenseHoly, (m_cardInfo.defenseHoly - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeHoly)) +  (long)afterSkill.passive.defenseHoly);
            AllUnitComponet.SetParamText(defenceDarkText, m_cardInfo.defenseDark, (m_cardInfo.defenseDark - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeDark)) +  (long)afterSkill.passive.defenseDark);
            // The same current/new pairs are passed again, this time targeting the change labels.
            AllUnitComponet.SetChangeParamText(changeDefenceFireText, m_cardInfo.defenseFire, (m_cardInfo.defenseFire - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeFire)) + (long)afterSkill.passive.defenseFire);
            AllUnitComponet.SetChangeParamText(changeDefenceWaterText, m_cardInfo.defenseWater, (m_cardInfo.defenseWater - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeWater)) +  (long)afterSkill.passive.defenseWater);
            AllUnitComponet.SetChangeParamText(changeDefenceWindText, m_cardInfo.defenseWind, (m_cardInfo.defenseWind - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeWind)) +  (long)afterSkill.passive.defenseWind);
            AllUnitComponet.SetChangeParamText(changeDefenceThunderText, m_cardInfo.defenseThunder, (m_cardInfo.defenseThunder - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeThunder))+  (long)afterSkill.passive.defenseThunder);
            AllUnitComponet.SetChangeParamText(changeDefenceEarthText, m_cardInfo.defenseEarth, (m_cardInfo.defenseEarth - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeEarth)) +  (long)afterSkill.passive.defenseEarth);
            AllUnitComponet.SetChangeParamText(changeDefenceHolyText, m_cardInfo.defenseHoly, (m_cardInfo.defenseHoly - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeHoly)) +  (long)afterSkill.passive.defenseHoly);
            AllUnitComponet.SetChangeParamText(changeDefenceDarkText, m_cardInfo.defenseDark, (m_cardInfo.defenseDark - GetEquipmentAttributeNum(beforeSkill,AllUnitComponet.eAttributeType.TypeDark)) +  (long)afterSkill.passive.defenseDark);
        }

        /// <summary>
        /// Returns the given skill's passive defence for one element. It returns 0 when skill is
        /// null or when the type is not one of the seven elements; for example, TypeNone falls to
        /// default.
        /// </summary>
        private long GetEquipmentAttributeNum(Skill skill,AllUnitComponet.eAttributeType type)
        {
            long retval = 0;
            if (skill != null)
            {
                switch (type)
                {
                    case AllUnitComponet.eAttributeType.TypeFire:
                        retval =(long)skill.passive.defenseFire;
                        break;
                    case AllUnitComponet.eAttributeType.TypeWater:
                        retval = (long)skill.passive.defenseWater;
                        break;
                    case AllUnitComponet.eAttributeType.TypeWind:
                        retval = (long)skill.passive.defenseWind;
                        break;
                    case AllUnitComponet.eAttributeType.TypeThunder:
                        retval = (long)skill.passive.defenseThunder;
                        break;
                    case AllUnitComponet.eAttributeType.TypeEarth:
                        retval = (long)skill.passive.defenseEarth;
                        break;
                    case AllUnitComponet.eAttributeType.TypeHoly:
                        retval = (long)skill.passive.defenseHoly;
                        break;
                    case AllUnitComponet.eAttributeType.TypeDark:
                        retval = (long)skill.passive.defenseDark;
                        break;
                    default:
                        break;
                }
            }
            return retval;
        }


        /// <summary>
        /// Shows or hides the whole panel without changing its contents.
        /// </summary>
        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }
    }
}
