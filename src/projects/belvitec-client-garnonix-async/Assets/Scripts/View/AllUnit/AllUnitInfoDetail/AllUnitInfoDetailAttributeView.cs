/*
 * Fills a table of attack and per-element defence values for one card, with three rows: equipment,
 * support from equipped passive skills, and runes. Setup is the only public entry, and it runs a
 * fixed order: zero every sum, cache the card's attack element and three flags, add each source
 * into its long fields, then write those fields into the serialized Text cells. Each attack cell
 * sums only the stat for the card's own element, while defence covers all seven elements. The
 * flags choose whether equipment and support cells are written or blanked and whether an element
 * icon shows in the attack column.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// Each serialized Text cell pairs with one long accumulator of the same row and column, three
    /// rows of eight: attack plus fire, water, wind, thunder, earth, holy and dark defence.
    /// </summary>
    public class AllUnitInfoDetailAttributeView : MonoBehaviour
    {
        /// <summary>装備（攻撃欄）</summary>
        [SerializeField]
        private Text equipmentsAttackText = null;

        /// <summary>装備（火防御欄）</summary>
        [SerializeField]
        private Text equipmentsDefenceFireText = null;

        /// <summary>装備（水防御欄）</summary>
        [SerializeField]
        private Text equipmentsDefenceWaterText = null;

        /// <summary>装備（風防御欄）</summary>
        [SerializeField]
        private Text equipmentsDefenceWindText = null;

        /// <summary>装備（雷防御欄）</summary>
        [SerializeField]
        private Text equipmentsDefenceThunderText = null;

        /// <summary>装備（土防御欄）</summary>
        [SerializeField]
        private Text equipmentsDefenceEarthText = null;

        /// <summary>装備（聖防御欄）</summary>
        [SerializeField]
        private Text equipmentsDefenceHolyText = null;

        /// <summary>装備（闇防御欄）</summary>
        [SerializeField]
        private Text equipmentsDefenceDarkText = null;

        /// <summary>サポート（攻撃欄）</summary>
        [SerializeField]
        private Text supportAttackText = null;

        /// <summary>サポート（火防御欄）</summary>
        [SerializeField]
        private Text supportDefenceFireText = null;

        /// <summary>サポート（水防御欄）</summary>
        [SerializeField]
        private Text supportDefenceWaterText = null;

        /// <summary>サポート（風防御欄）</summary>
        [SerializeField]
        private Text supportDefenceWindText = null;

        /// <summary>サポート（雷防御欄）</summary>
        [SerializeField]
        private Text supportDefenceThunderText = null;

        /// <summary>サポート（土防御欄）</summary>
        [SerializeField]
        private Text supportDefenceEarthText = null;

        /// <summary>サポート（聖防御欄）</summary>
        [SerializeField]
        private Text supportDefenceHolyText = null;

        /// <summary>サポート（闇防御欄）</summary>
        [SerializeField]
        private Text supportDefenceDarkText = null;

        /// <summary>ルーン（攻撃欄）</summary>
        [SerializeField]
        private Text runeAttackText = null;

        /// <summary>ルーン（火防御欄）</summary>
        [SerializeField]
        private Text runeDefenceFireText = null;

        /// <summary>ルーン（水防御欄）</summary>
        [SerializeField]
        private Text runeDefenceWaterText = null;

        /// <summary>ルーン（風防御欄）</summary>
        [SerializeField]
        private Text runeDefenceWindText = null;

        /// <summary>ルーン（雷防御欄）</summary>
        [SerializeField]
        private Text runeDefenceThunderText = null;

        /// <summary>ルーン（土防御欄）</summary>
        [SerializeField]
        private Text runeDefenceEarthText = null;

        /// <summary>ルーン（聖防御欄）</summary>
        [SerializeField]
        private Text runeDefenceHolyText = null;

        /// <summary>ルーン（闇防御欄）</summary>
        [SerializeField]
        private Text runeDefenceDarkText = null;

        /// <summary>攻撃欄用アイコン生成基準</summary>
        [SerializeField]
        private GameObject attackIconBase = null;

        /// <summary>属性アイコンのプレハブ</summary>
        [SerializeField]
        private AttributeIcon attributeIconPrefab = null;

        /// <summary>カード基礎情報</summary>
        private Models.Card m_cardInfo;

        /// <summary>攻撃属性</summary>
        private AllUnitComponet.eAttributeType m_attackType;

        /// <summary>装備武器有りフラグ</summary>
        private bool m_equipmentsAttackFlg;

        /// <summary>装備武器以外有りフラグ</summary>
        private bool m_equipmentsOtherFlg;

        /// <summary>パッシブスキル有りフラグ</summary>
        private bool m_skillPassiveFlg;

        /// <summary>装備（攻撃力）</summary>
        private long m_equipmentsAttack;

        /// <summary>装備（火属性防御）</summary>
        private long m_equipmentsDefenceFire;

        /// <summary>装備（水属性防御）</summary>
        private long m_equipmentsDefenceWater;

        /// <summary>装備（風属性防御）</summary>
        private long m_equipmentsDefenceWind;

        /// <summary>装備（雷属性防御）</summary>
        private long m_equipmentsDefenceThunder;

        /// <summary>装備（土属性防御）</summary>
        private long m_equipmentsDefenceEarth;

        /// <summary>装備（聖属性防御）</summary>
        private long m_equipmentsDefenceHoly;

        /// <summary>装備（闇属性防御）</summary>
        private long m_equipmentsDefenceDark;

        /// <summary>サポート（攻撃力）</summary>
        private long m_supportAttack;

        /// <summary>サポート（火属性防御）</summary>
        private long m_supportDefenceFire;

        /// <summary>サポート（水属性防御）</summary>
        private long m_supportDefenceWater;

        /// <summary>サポート（風属性防御）</summary>
        private long m_supportDefenceWind;

        /// <summary>サポート（雷属性防御）</summary>
        private long m_supportDefenceThunder;

        /// <summary>サポート（土属性防御）</summary>
        private long m_supportDefenceEarth;

        /// <summary>サポート（聖属性防御）</summary>
        private long m_supportDefenceHoly;

        /// <summary>サポート（闇属性防御）</summary>
        private long m_supportDefenceDark;

        /// <summary>ルーン（攻撃力）</summary>
        private long m_runeAttack;

        /// <summary>ルーン（火属性防御）</summary>
        private long m_runeDefenceFire;

        /// <summary>ルーン（水属性防御）</summary>
        private long m_runeDefenceWater;

        /// <summary>ルーン（風属性防御）</summary>
        private long m_runeDefenceWind;

        /// <summary>ルーン（雷属性防御）</summary>
        private long m_runeDefenceThunder;

        /// <summary>ルーン（土属性防御）</summary>
        private long m_runeDefenceEarth;

        /// <summary>ルーン（聖属性防御）</summary>
        private long m_runeDefenceHoly;

        /// <summary>ルーン（闇属性防御）</summary>
        private long m_runeDefenceDark;

        /// <summary>
        /// 当パネルの初期設定する.
        /// </summary>
        public void Setup(Models.Card card)
        {
            // The card is kept in a field because every Set*Param method and SetTotalText read it
            // from there instead of taking it as an argument.
            m_cardInfo = card;

            // Zeroing must come first because the Set*Param methods only add with +=. Without it,
            // calling Setup twice on the same card would double every sum, for example a fire
            // defence of 10 shown as 20.
            this.SetInitializationParam();

            // The attack element must be known before the Set*Param calls, since each of them
            // switches on m_attackType to pick which attack stat to add.
            m_attackType
                = AllUnitComponet.GetCardAttackAttribute(m_cardInfo).type;

            // The three flags only decide which cells are filled or blanked later. The sums below
            // are computed whatever the flags say.
            m_equipmentsAttackFlg
                = AllUnitComponet.CheckEquipmentsWeapon(m_cardInfo);

            m_equipmentsOtherFlg
                = AllUnitComponet.CheckEquipmentsOther(m_cardInfo);

            m_skillPassiveFlg
                = AllUnitComponet.CheckPassiveSkill(m_cardInfo);

            // All summing happens in these three calls. The Set*Text methods below only read the
            // finished totals, so the Param calls must stay ahead of them.
            this.SetEquipmentsParam();
            this.SetSupportParam();
            this.SetRuneParam();

            // SetTotalText writes no numbers; it only shows or hides the element icon in the
            // attack column.
            this.SetTotalText();
            this.SetEquipmentsText();
            this.SetSupportText();
            this.SetRuneText();
        }

        /// <summary>
        /// 各パラメータの初期化.
        /// </summary>
        private void SetInitializationParam()
        {
            // All eight equipment fields are reset: attack plus the seven element defences.
            m_equipmentsAttack = 0;
            m_equipmentsDefenceFire = 0;
            m_equipmentsDefenceWater = 0;
            m_equipmentsDefenceWind = 0;
            m_equipmentsDefenceThunder = 0;
            m_equipmentsDefenceEarth = 0;
            m_equipmentsDefenceHoly = 0;
            m_equipmentsDefenceDark = 0;

            // The support row is reset the same way.
            m_supportAttack = 0;
            m_supportDefenceFire = 0;
            m_supportDefenceWater = 0;
            m_supportDefenceWind = 0;
            m_supportDefenceThunder = 0;
            m_supportDefenceEarth = 0;
            m_supportDefenceHoly = 0;
            m_supportDefenceDark = 0;

            // The rune row is reset the same way; the two rune lists share these eight fields.
            m_runeAttack = 0;
            m_runeDefenceFire = 0;
            m_runeDefenceWater = 0;
            m_runeDefenceWind = 0;
            m_runeDefenceThunder = 0;
            m_runeDefenceEarth = 0;
            m_runeDefenceHoly = 0;
            m_runeDefenceDark = 0;
        }

        /// <summary>
        /// 装備の各パラメータの設定.
        /// </summary>
        private void SetEquipmentsParam()
        {
            // A card with no equipment list keeps every equipment sum at the zero set by
            // SetInitializationParam.
            if (m_cardInfo.equipmentList == null)
            {
                return;
            }

            // 装備アイテムによるステータスアップを反映する
            foreach (Models.Equipments equipment in m_cardInfo.equipmentList)
            {
                // Every item adds to all seven defence sums, whatever the card's attack element.
                m_equipmentsDefenceFire
                    += equipment.defenseFire;
                m_equipmentsDefenceWater
                    += equipment.defenseWater;
                m_equipmentsDefenceWind
                    += equipment.defenseWind;
                m_equipmentsDefenceThunder
                    += equipment.defenseThunder;
                m_equipmentsDefenceEarth
                    += equipment.defenseEarth;
                m_equipmentsDefenceHoly
                    += equipment.defenseHoly;
                m_equipmentsDefenceDark
                    += equipment.defenseDark;

                // With no attack element, the item's defences are still counted but nothing is
                // added to attack; continue skips only the switch below.
                if (m_attackType == AllUnitComponet.eAttributeType.NONE)
                {
                    continue;
                }

                // Only the attack stat that matches the card's element is added. Example: a fire
                // card with two items whose attackFire values are 5 and 7 ends with
                // m_equipmentsAttack at 12, and the items' attackWater and other attack values are
                // ignored.
                switch (m_attackType) {
                    case AllUnitComponet.eAttributeType.TypeFire:
                        m_equipmentsAttack += equipment.attackFire;
                        break;
                    case AllUnitComponet.eAttributeType.TypeWater:
                        m_equipmentsAttack += equipment.attackWater;
                        break;
                    case AllUnitComponet.eAttributeType.TypeWind:
                        m_equipmentsAttack += equipment.attackWind;
                        break;
                    case AllUnitComponet.eAttributeType.TypeThunder:
                        m_equipmentsAttack += equipment.attackThunder;
                        break;
                    case AllUnitComponet.eAttributeType.TypeEarth:
                        m_equipmentsAttack += equipment.attackEarth;
                         break;
                    case AllUnitComponet.eAttributeType.TypeHoly:
                        m_equipmentsAttack += equipment.attackHoly;
                        break;
                    case AllUnitComponet.eAttributeType.TypeDark:
                        m_equipmentsAttack += equipment.attackDark;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// サポートの各パラメータの設定.
        /// </summary>
        private void SetSupportParam()
        {
            // A card with no skill list keeps every support sum at zero.
            if (m_cardInfo.skillList == null)
            {
                return;
            }

            // パッシブスキルによるステータスアップを反映する
            foreach (Models.Skill skill in m_cardInfo.skillList)
            {
                // Only skills with equipStatus 1 and a non-null passive block count. The null
                // check keeps the reads of skill.passive below from throwing for skills without
                // one.
                if (skill.equipStatus == 1
                    && skill.passive != null)
                {
                    // Per-element defence is summed from the passive block, as in the equipment
                    // loop.
                    m_supportDefenceFire
                        += skill.passive.defenseFire;
                    m_supportDefenceWater
                        += skill.passive.defenseWater;
                    m_supportDefenceWind
                        += skill.passive.defenseWind;
                    m_supportDefenceThunder
                        += skill.passive.defenseThunder;
                    m_supportDefenceEarth
                        += skill.passive.defenseEarth;
                    m_supportDefenceHoly
                        += skill.passive.defenseHoly;
                    m_supportDefenceDark
                        += skill.passive.defenseDark;

                    // As with equipment, only the attack stat for the card's element is added, and
                    // nothing is added for NONE.
                    if (m_attackType != AllUnitComponet.eAttributeType.NONE)
                    {
                        switch (m_attackType)
                        {
                            case AllUnitComponet.eAttributeType.TypeFire:
                                m_supportAttack += skill.passive.attackFire;
                                break;
                            case AllUnitComponet.eAttributeType.TypeWater:
                                m_supportAttack += skill.passive.attackWater;
                                break;
                            case AllUnitComponet.eAttributeType.TypeWind:
                                m_supportAttack += skill.passive.attackWind;
                                break;
                            case AllUnitComponet.eAttributeType.TypeThunder:
                                m_supportAttack += skill.passive.attackThunder;
                                break;
                            case AllUnitComponet.eAttributeType.TypeEarth:
                                m_supportAttack += skill.passive.attackEarth;
                                break;
                            case AllUnitComponet.eAttributeType.TypeHoly:
                                m_supportAttack += skill.passive.attackHoly;
                                break;
                            case AllUnitComponet.eAttributeType.TypeDark:
                                m_supportAttack += skill.passive.attackDark;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ルーンの各パラメータの設定.
        /// </summary>
        private void SetRuneParam()
        {
            // The regular and special rune lists are checked for null separately, so either one
            // may be missing while the other still adds to the shared m_rune* fields.
            if (m_cardInfo.runeEffctsList != null)
            {
                // ルーンエフェクトによるステータスアップを反映する
                foreach (Models.RuneEffects runeEffect
                    in m_cardInfo.runeEffctsList)
                {
                    // Each rune effect adds to all seven defence sums.
                    m_runeDefenceFire
                        += runeEffect.defenseFire;
                    m_runeDefenceWater
                        += runeEffect.defenseWater;
                    m_runeDefenceWind
                        += runeEffect.defenseWind;
                    m_runeDefenceThunder
                        += runeEffect.defenseThunder;
                    m_runeDefenceEarth
                        += runeEffect.defenseEarth;
                    m_runeDefenceHoly
                        += runeEffect.defenseHoly;
                    m_runeDefenceDark
                        += runeEffect.defenseDark;

                    // Attack from the card's element only, skipped for NONE.
                    if (m_attackType != AllUnitComponet.eAttributeType.NONE)
                    {
                        switch (m_attackType)
                        {
                            case AllUnitComponet.eAttributeType.TypeFire:
                                m_runeAttack += runeEffect.attackFire;
                                break;
                            case AllUnitComponet.eAttributeType.TypeWater:
                                m_runeAttack += runeEffect.attackWater;
                                break;
                            case AllUnitComponet.eAttributeType.TypeWind:
                                m_runeAttack += runeEffect.attackWind;
                                break;
                            case AllUnitComponet.eAttributeType.TypeThunder:
                                m_runeAttack += runeEffect.attackThunder;
                                break;
                            case AllUnitComponet.eAttributeType.TypeEarth:
                                m_runeAttack += runeEffect.attackEarth;
                                break;
                            case AllUnitComponet.eAttributeType.TypeHoly:
                                m_runeAttack += runeEffect.attackHoly;
                                break;
                            case AllUnitComponet.eAttributeType.TypeDark:
                                m_runeAttack += runeEffect.attackDark;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            // Special effects add on top of what the first loop summed. Example: on a fire card,
            // an effect with attackFire 3 and a special effect with attackFire 4 give m_runeAttack
            // 7.
            if (m_cardInfo.runeSpecialEffctsList != null)
            {
                // ルーンスペシャルエフェクトによるステータスアップを反映する
                foreach (Models.RuneSpecialEffects runeEffect
                    in m_cardInfo.runeSpecialEffctsList)
                {
                    // Special-effect defences go into the same rune defence fields as regular
                    // effects.
                    m_runeDefenceFire
                        += runeEffect.defenseFire;
                    m_runeDefenceWater
                        += runeEffect.defenseWater;
                    m_runeDefenceWind
                        += runeEffect.defenseWind;
                    m_runeDefenceThunder
                        += runeEffect.defenseThunder;
                    m_runeDefenceEarth
                        += runeEffect.defensEarth;
                    m_runeDefenceHoly
                        += runeEffect.defenseHoly;
                    m_runeDefenceDark
                        += runeEffect.defenseDark;

                    // The attack stat is picked the same way as for regular rune effects.
                    if (m_attackType != AllUnitComponet.eAttributeType.NONE)
                    {
                        switch (m_attackType)
                        {
                            case AllUnitComponet.eAttributeType.TypeFire:
                                m_runeAttack += runeEffect.attackFire;
                                break;
                            case AllUnitComponet.eAttributeType.TypeWater:
                                m_runeAttack += runeEffect.attackWater;
                                break;
                            case AllUnitComponet.eAttributeType.TypeWind:
                                m_runeAttack += runeEffect.attackWind;
                                break;
                            case AllUnitComponet.eAttributeType.TypeThunder:
                                m_runeAttack += runeEffect.attackThunder;
                                break;
                            case AllUnitComponet.eAttributeType.TypeEarth:
                                m_runeAttack += runeEffect.attackEarth;
                                break;
                            case AllUnitComponet.eAttributeType.TypeHoly:
                                m_runeAttack += runeEffect.attackHoly;
                                break;
                            case AllUnitComponet.eAttributeType.TypeDark:
                                m_runeAttack += runeEffect.attackDark;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 合計欄のテキストの各セット処理.
        /// </summary>
        private void SetTotalText()
        {
            // 装備武器より先に、攻撃欄の属性アイコンを設定しておく.
            if (m_equipmentsAttackFlg)
            {
                // The attack element is read again from the card here rather than from
                // m_attackType.
                var powerInfo
                    = AllUnitComponet.GetCardAttackAttribute(m_cardInfo);

                // The icon appears only when the weapon flag is set and the card has an attack
                // element; every other path hides the icon base.
                if (powerInfo.type != AllUnitComponet.eAttributeType.NONE)
                {
                    // The base is activated before the new icon is parented under it.
                    this.attackIconBase.SetActive(true);

                    // Each call instantiates a new icon from the prefab, and nothing in this class
                    // removes icons already under attackIconBase.
                    var newIcon
                        = UnityEngine.Object.Instantiate(this.attributeIconPrefab)
                        as AttributeIcon;

                    // SetParent keeps the world position by default, so local position and scale
                    // are reset afterwards to place the icon at the base's origin at unit scale.
                    newIcon.transform.SetParent(this.attackIconBase.transform);
                    newIcon.transform.localPosition = Vector3.zero;
                    newIcon.transform.localScale = new Vector2(1f, 1f);
                    // AllUnitComponet.GetAttributeIconName supplies the texture name for the
                    // element.
                    newIcon.ChangeTexture(
                        AllUnitComponet.GetAttributeIconName(powerInfo.type)
                    );
                }
                else
                {
                    // A weapon with no attack element leaves no visible icon.
                    this.attackIconBase.SetActive(false);
                }
            }
            else
            {
                // Without a weapon, the attack column shows no icon at all.
                this.attackIconBase.SetActive(false);
            }
        }

        /// <summary>
        /// 装備欄のテキストの各セット処理.
        /// </summary>
        private void SetEquipmentsText()
        {
            // 攻撃欄のセット.
            if (m_equipmentsAttackFlg)
            {
                // The equipment attack cell follows the weapon flag alone. The sum passed in may
                // be zero, for example for a card whose element is NONE.
                AllUnitComponet.SetTextNumOrBlank(
                    this.equipmentsAttackText, m_equipmentsAttack
                );
            }
            else
            {
                // Clearing the cell, rather than leaving it untouched, keeps text from an earlier
                // Setup from staying on screen.
                this.equipmentsAttackText.text = string.Empty;
            }

            // 属性防御値のセット.
            if (m_equipmentsOtherFlg)
            {
                // The defence cells follow a separate flag from the attack cell, so a card can
                // show equipment defences next to a blank equipment attack, or the reverse.
                AllUnitComponet.SetTextNumOrBlank(
                    this.equipmentsDefenceFireText, m_equipmentsDefenceFire);
                AllUnitComponet.SetTextNumOrBlank(
                    this.equipmentsDefenceWaterText, m_equipmentsDefenceWater);
                AllUnitComponet.SetTextNumOrBlank(
                    this.equipmentsDefenceWindText, m_equipmentsDefenceWind);
                AllUnitComponet.SetTextNumOrBlank(
                    this.equipmentsDefenceThunderText, m_equipmentsDefenceThunder);
                AllUnitComponet.SetTextNumOrBlank(
                    this.equipmentsDefenceEarthText, m_equipmentsDefenceEarth);
                AllUnitComponet.SetTextNumOrBlank(
                    this.equipmentsDefenceHolyText, m_equipmentsDefenceHoly);
                AllUnitComponet.SetTextNumOrBlank(
                    this.equipmentsDefenceDarkText, m_equipmentsDefenceDark);
            }
            else
            {
                // All seven defence cells are cleared together when the card has no non-weapon
                // equipment.
                this.equipmentsDefenceFireText.text = string.Empty;
                this.equipmentsDefenceWaterText.text = string.Empty;
                this.equipmentsDefenceWindText.text = string.Empty;
                this.equipmentsDefenceThunderText.text = string.Empty;
                this.equipmentsDefenceEarthText.text = string.Empty;
                this.equipmentsDefenceHolyText.text = string.Empty;
                this.equipmentsDefenceDarkText.text = string.Empty;
            }
        }

        /// <summary>
        /// サポート欄のテキストの各セット処理.
        /// </summary>
        private void SetSupportText()
        {
            // The whole support row, attack included, is shown or blanked on the passive-skill
            // flag alone.
            if (m_skillPassiveFlg)
            {
                AllUnitComponet.SetTextNumOrBlank(
                    this.supportAttackText, m_supportAttack
                );
                AllUnitComponet.SetTextNumOrBlank(
                    this.supportDefenceFireText, m_supportDefenceFire
                );
                AllUnitComponet.SetTextNumOrBlank(
                    this.supportDefenceWaterText, m_supportDefenceWater
                );
                AllUnitComponet.SetTextNumOrBlank(
                    this.supportDefenceWindText, m_supportDefenceWind
                );
                AllUnitComponet.SetTextNumOrBlank(
                    this.supportDefenceThunderText, m_supportDefenceThunder
                );
                AllUnitComponet.SetTextNumOrBlank(
                    this.supportDefenceEarthText, m_supportDefenceEarth
                );
                AllUnitComponet.SetTextNumOrBlank(
                    this.supportDefenceHolyText, m_supportDefenceHoly
                );
                AllUnitComponet.SetTextNumOrBlank(
                    this.supportDefenceDarkText, m_supportDefenceDark
                );
            }
            else
            {
                // All eight support cells are cleared, so no value from an earlier card stays
                // visible.
                this.supportAttackText.text = string.Empty;
                this.supportDefenceFireText.text = string.Empty;
                this.supportDefenceWaterText.text = string.Empty;
                this.supportDefenceWindText.text = string.Empty;
                this.supportDefenceThunderText.text = string.Empty;
                this.supportDefenceEarthText.text = string.Empty;
                this.supportDefenceHolyText.text = string.Empty;
                this.supportDefenceDarkText.text = string.Empty;
            }
        }

        /// <summary>
        /// ルーン欄のテキストの各セット処理.
        /// </summary>
        private void SetRuneText()
        {
            // The rune row has no flag and is always written, so a card with no runes passes zero
            // for every cell.
            AllUnitComponet.SetTextNumOrBlank(
                this.runeAttackText, m_runeAttack
            );
            AllUnitComponet.SetTextNumOrBlank(
                this.runeDefenceFireText, m_runeDefenceFire
            );
            AllUnitComponet.SetTextNumOrBlank(
                this.runeDefenceWaterText, m_runeDefenceWater
            );
            AllUnitComponet.SetTextNumOrBlank(
                this.runeDefenceWindText, m_runeDefenceWind
            );
            AllUnitComponet.SetTextNumOrBlank(
                this.runeDefenceThunderText, m_runeDefenceThunder
            );
            AllUnitComponet.SetTextNumOrBlank(
                this.runeDefenceEarthText, m_runeDefenceEarth
            );
            AllUnitComponet.SetTextNumOrBlank(
                this.runeDefenceHolyText, m_runeDefenceHoly
            );
            AllUnitComponet.SetTextNumOrBlank(
                this.runeDefenceDarkText, m_runeDefenceDark
            );
        }
    }
}
