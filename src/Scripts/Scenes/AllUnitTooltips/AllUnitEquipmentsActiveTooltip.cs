/*
 * Fills an equipment tooltip with the item's name, one attack attribute icon set and its runes.
 * Setup gets the attack attribute from AllUnitComponet, empties attackGrid and spawns a single
 * icon set from the prefab under it. The rune section runs only when all four rune references are
 * assigned. It empties runeGrid, then either spawns one rune icon per runeList entry or shows
 * noRuneText and hides both rune grids. Old children are destroyed before new ones are added, so
 * Setup can be called again on the same tooltip for other equipment.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class AllUnitEquipmentsActiveTooltip : MonoBehaviour
    {
        [SerializeField]
        private Text nameText;

        [SerializeField]
        private GameObject attackGrid;

        [SerializeField]
        private AllUnitTooltipAttributeIconSet attributeSetPrefab;

        [SerializeField]
        private AllUnitRuneIcon runeIcon;

        [SerializeField]
        private GameObject runeGrid;

        [SerializeField]
        private GameObject runeEmptyGrid;

        [SerializeField]
        private Text noRuneText;

        public void Setup(Equipments equipmentsInfo)
        {

            AllUnitComponet.AttributeData attackAttribute = AllUnitComponet.GetEquipmentsAttackAttribute(equipmentsInfo);

            nameText.text = equipmentsInfo.equipmentName;

            // Removes icons left by an earlier Setup call. Unity's Destroy takes effect at the end
            // of the frame, so destroying children inside this loop does not disturb the
            // iteration.
            foreach (Transform child in attackGrid.transform)
            {
                Destroy(child.gameObject);
            }

            // The new set is parented under attackGrid, and then its local scale and position are
            // reset. This stops it from keeping the world transform it had before it was parented.
            AllUnitTooltipAttributeIconSet attackIconSet = Instantiate(attributeSetPrefab);
            attackIconSet.transform.SetParent(attackGrid.transform);
            attackIconSet.transform.localScale = Vector3.one;
            attackIconSet.transform.localPosition = Vector3.zero;
            attackIconSet.Setup(attackAttribute);

            // The rune references are optional. A tooltip without any one of them stops here after
            // the attack section, and its rune area is left as it was.
            if (runeIcon == null || runeGrid == null || runeEmptyGrid == null || noRuneText == null)
            {
                return;
            }
            foreach (Transform child in runeGrid.transform)
            {
                Destroy(child.gameObject);
            }

            // Example: a runeList with 3 entries hides noRuneText, shows both grids and adds 3
            // icons in list order. An empty list shows only noRuneText.
            if (0 < equipmentsInfo.runeList.Count)
            {
                noRuneText.gameObject.SetActive( false );
                runeGrid.SetActive( true );
                runeEmptyGrid.SetActive( true );
                for (int i = 0 ; i < equipmentsInfo.runeList.Count; i++)
                {
                    AllUnitRuneIcon childRuneIcon = Instantiate(runeIcon);
                    childRuneIcon.transform.SetParent(runeGrid.transform);
                    childRuneIcon.transform.localScale = Vector3.one;
                    childRuneIcon.transform.localPosition = Vector3.zero;
                    childRuneIcon.Setup(equipmentsInfo.runeList[i]);
                }
            }
            else
            {
                noRuneText.gameObject.SetActive(true);
                runeGrid.SetActive(false);
                runeEmptyGrid.SetActive(false);
            }
        }
    }
}
