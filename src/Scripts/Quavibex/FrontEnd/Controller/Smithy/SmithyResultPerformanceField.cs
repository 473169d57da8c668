/*
 * Displays the stats of a finished piece of equipment: seven numeric stats, elemental attack and
 * defense rows, and its rune slots. Each Setup clears the previous rows and slots and rebuilds
 * them from the Equipments values. Attribute rows reuse SmithyAttributeData by wrapping each value
 * in a Recipe.Attribute, with the element's position 0–6 as its attribute type.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UniRx;

using Quavibex.Models;

namespace Quavibex
{
    public class SmithyResultPerformanceField : MonoBehaviour
    {
        [SerializeField]
        Text hpText;

        [SerializeField]
        Text attackText;

        [SerializeField]
        Text defenceText;

        [SerializeField]
        Text evasionText;

        [SerializeField]
        Text mAttackText;

        [SerializeField]
        Text mDefenseText;

        [SerializeField]
        Text criticalText;

        [SerializeField]
        SmithyAttributeData attributeAttackPrefab;

        [SerializeField]
        GameObject attributeAttackContent;

        [SerializeField]
        GameObject attributeDefenceContent;

        [SerializeField]
        SmithyRuneData runePrefab;

        [SerializeField]
        GameObject runeContent;

        [SerializeField]
        GameObject attribute;

        [SerializeField]
        GameObject status;

        [SerializeField]
        GameObject runeField;

        private int[] attributeValueList;

        private List<SmithyAttributeData> atackAttributeList;

        private List<SmithyAttributeData> defenceAttributeList;

        private List<SmithyRuneData> runeList;

        private Equipments equipment;

        public void Setup(Equipments equipment)
        {
            this.equipment = equipment;

            SetParam();
        }

        private void SetParam()
        {
            hpText.text = equipment.hp.ToString();
            attackText.text = equipment.attack.ToString();
            mAttackText.text = equipment.mattack.ToString();
            defenceText.text = equipment.defense.ToString();
            mDefenseText.text = equipment.mdefense.ToString();
            criticalText.text = equipment.critical.ToString();
            evasionText.text = equipment.evasion.ToString();

            atackAttributeList = new List<SmithyAttributeData>();

            DestroyPerformance();

            // The element order here fixes the attribute type numbers: fire 0, water 1, wind 2,
            // thunder 3, earth 4, holy 5, dark 6. The defense calls below use the same numbering.
            attributeValueList = new int[] { 
                (int)equipment.attackFire,
                (int)equipment.attackWater,
                (int)equipment.attackWind,
                (int)equipment.attackThunder,
                (int)equipment.attackEarth,
                (int)equipment.attackHoly,
                (int)equipment.attackDark,
            };

            // Only the first positive element gets an attack row. For example, fire 0, water 12,
            // wind 5 give a single water row with type 1 and value 12, and all zeros give none.
            for (int i = 0; i < attributeValueList.Length; i++)
            {
                if (attributeValueList[i] > 0)
                {
                    MakeAttribute(i, attributeValueList[i], attributeAttackContent.transform, atackAttributeList);
                    break;
                }
            }

            defenceAttributeList = new List<SmithyAttributeData>();

            // All seven defense rows are always created, zero values included, unlike the single
            // attack row.
            MakeAttribute(0, (int)equipment.defenseFire, attributeDefenceContent.transform, defenceAttributeList);
            MakeAttribute(1, (int)equipment.defenseWater, attributeDefenceContent.transform, defenceAttributeList);
            MakeAttribute(2, (int)equipment.defenseWind, attributeDefenceContent.transform, defenceAttributeList);
            MakeAttribute(3, (int)equipment.defenseThunder, attributeDefenceContent.transform, defenceAttributeList);
            MakeAttribute(4, (int)equipment.defenseEarth, attributeDefenceContent.transform, defenceAttributeList);
            MakeAttribute(5, (int)equipment.defenseHoly, attributeDefenceContent.transform, defenceAttributeList);
            MakeAttribute(6, (int)equipment.defenseDark, attributeDefenceContent.transform, defenceAttributeList);

            runeList = new List<SmithyRuneData>();

            // ルーンスロットを追加
            for (int i = 0; i < equipment.slotCount; i++)
            {
                var runeSlot = GameObject.Instantiate(runePrefab);
                runeSlot.transform.SetParent(runeContent.transform, false);
                // Slots beyond the runes present receive null, which leaves the prefab's image
                // unchanged. For example, slotCount 3 with two runes fills slots 0 and 1 and
                // leaves slot 2 empty.
                var rune = equipment.runeList.Count > i ? equipment.runeList[i] : null;
                runeSlot.Setup(rune);
                runeList.Add(runeSlot);
            }
        }

        /// <summary>
        /// Builds one row under the given parent and records it in the given list, so attack and
        /// defense rows share this path.
        /// </summary>
        private void MakeAttribute(int attributeType, int value, Transform parentTtransform, List<SmithyAttributeData> attributes)
        {
            var attributeAttackPrefab = GameObject.Instantiate(this.attributeAttackPrefab);
            attributeAttackPrefab.transform.SetParent(parentTtransform, false);

            // SmithyAttributeData.Setup takes a Recipe.Attribute, so the equipment value is
            // wrapped in a new one with only type and value set.
            var attribute = new Quavibex.Models.Recipe.Attribute();
            attribute.attributeType = attributeType;
            attribute.value = value;

            attributeAttackPrefab.Setup( attribute );

            attributes.Add( attributeAttackPrefab );
        }

        private void DestroyPerformance()
        {
            foreach (Transform transform in attributeAttackContent.transform)
            {
                Destroy(transform.gameObject);
            }
            foreach (Transform transform in attributeDefenceContent.transform)
            {
                Destroy(transform.gameObject);
            }
            // Rune slots are cleared as well; without this, each Setup would leave the old slots
            // in place next to the new ones.
            foreach (Transform transform in runeContent.transform)
            {
                Destroy(transform.gameObject);
            }
        }
    }
}
