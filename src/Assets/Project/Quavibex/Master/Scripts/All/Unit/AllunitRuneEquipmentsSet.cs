/*
 * Builds one equipment slot's icons: an equipment icon, plus one rune icon per entry in the
 * equipment's rune list placed into fixed rune slots, and a shared rune tooltip shown on hover.
 * Awake creates the slot array and icon list, so Setup has to run after Awake. Created rune icons
 * are kept so that SetActiveSelectIcon can frame runes by id and NoActiveSelectIcon can clear
 * every frame. Each rune icon's hover callbacks show and hide the tooltip.
 */
using UnityEngine;
using System.Collections.Generic;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
    public class AllunitRuneEquipmentsSet : MonoBehaviour
    {
        [SerializeField]
        private GameObject equipmentsIconBase;//アイテムアイコン基底
        [SerializeField]
        private GameObject runeIconBase1;//ルーンアイコン基底
        [SerializeField]
        private GameObject runeIconBase2;//ルーンアイコン基底
        [SerializeField]
        private GameObject runeIconBase3;//ルーンアイコン基底
        [SerializeField]
        private GameObject equipmentsIconPrefab;//アイテムアイコンプレハブ
        [SerializeField]
        private GameObject runeIconPrefab;//ルーンアイコンプレハブ

        [SerializeField]
        private AllUnitRuneTooltip tooltipRune;//ルーン詳細

        /// <summary>
        /// Rune slots indexed by the rune's position in runeList. Only three slots exist, so a
        /// runeList with more than three entries would throw IndexOutOfRangeException in Setup.
        /// </summary>
        private GameObject[] runeBaseList;//ルーンアイコン
        /// <summary>
        /// Every rune icon created by Setup, used for frame toggling and id matching.
        /// </summary>
        private List<AllUnitRuneIcon> iconList;

        /// <summary>
        /// Both collections are built here rather than at field declaration, so they exist only
        /// once the component has been awakened.
        /// </summary>
        private void Awake()
        {
            iconList = new List<AllUnitRuneIcon>();
            runeBaseList = new GameObject[] { runeIconBase1, runeIconBase2, runeIconBase3 };
        }

        public void Setup(Equipments equipments)
        {
            var equipmentsIconObject = GameObject.Instantiate(equipmentsIconPrefab);
            equipmentsIconObject.transform.SetParent(equipmentsIconBase.transform);
            equipmentsIconObject.transform.localPosition = Vector3.zero;
            // The equipment icon is scaled to 0.72 in x and y. A Vector2 assigned to localScale
            // converts implicitly with z set to 0.
            equipmentsIconObject.transform.localScale = new UnityEngine.Vector2(0.72f,0.72f);
            var equipmentsIcon = equipmentsIconObject.GetComponent<AllUnitEquipmentsIcon>();
            equipmentsIcon.Setup(equipments);

            // When runeList is null, only the equipment icon is created.
            if (equipments.runeList != null)
            {
                var runeIndex = 0;
                foreach (var rune in equipments.runeList)
                {
                    var runeIconObject = GameObject.Instantiate(runeIconPrefab);
                    runeIconObject.transform.SetParent(runeBaseList[runeIndex].transform);
                    runeIconObject.transform.localScale = Vector3.one;
                    runeIconObject.transform.localPosition = Vector3.zero;
                    var runeIcon = runeIconObject.GetComponent<AllUnitRuneIcon>();
                    runeIcon.Setup(rune);
                    // Hover handlers receive the icon, so the single shared tooltip can show
                    // whichever rune is under the pointer.
                    runeIcon.SetEventMouseOver(OnRuneMouseEvent);
                    runeIcon.SetEventMouseOut(OffRuneMouseEvent);
                    iconList.Add(runeIcon);
                    runeIndex++;
                }
            }
        }

        /// <summary>
        /// For each id, frames every icon whose runeId string equals the id's decimal text; for
        /// example, id 42 matches "42". Other frames are not cleared first, so call
        /// NoActiveSelectIcon beforehand to reset. Cost is ids × icons.
        /// </summary>
        public void SetActiveSelectIcon(long [] runeIdList)
        {
            foreach (var id in runeIdList)
            {
                foreach (var rune in iconList)
                {
                    if( rune.GetRuneInfo().runeId == id.ToString())
                    {
                        rune.SetActiveFrame(true);   
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selection frame from every rune icon created by Setup.
        /// </summary>
        public void NoActiveSelectIcon()
        {
            foreach (var rune in iconList)
            {
                rune.SetActiveFrame(false);
            }
        }

        /// <summary>
        /// Shows and fills the tooltip, then places it 50 world units above the hovered icon. The
        /// localPosition reset is overwritten by the world position set afterwards.
        /// </summary>
        private void OnRuneMouseEvent(AllUnitRuneIcon icon )
        {
            tooltipRune.gameObject.SetActive(true);
            tooltipRune.Setup(icon.GetRuneInfo());
            tooltipRune.gameObject.transform.localPosition = Vector3.zero;
            var pos = icon.gameObject.transform.position;
            tooltipRune.gameObject.transform.position = new Vector3(pos.x, pos.y+50f, pos.z);
        }

        /// <summary>
        /// Hides the shared tooltip when the pointer leaves any rune icon.
        /// </summary>
        private void OffRuneMouseEvent()
        {
            tooltipRune.gameObject.SetActive(false);
        }
    }
}
