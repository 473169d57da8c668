/*
 * Shows a hover tooltip for one equipment piece, skill or rune. A SetData overload picks a tooltip
 * prefab from the data, instantiates it hidden under toolTipContainer at the serialized local
 * position, and keeps it in toolTip. The pointer enter and exit handlers then only show and hide
 * that object, so hovering does nothing until SetData has run with non-null data. For equipment,
 * the prefab depends on the part type and on how many of the seven elements have a positive attack
 * or defense value.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class ToolTipImage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Local position, in the container's space, given to every tooltip this component creates.
        /// </summary>
        [SerializeField]
        private int positionX = 0;
        [SerializeField]
        private int positionY = 0;

        [SerializeField]
        private GameObject toolTipContainer = null;
        [SerializeField]
        private AllUnitSkillActiveTooltip activeSkill = null;
        [SerializeField]
        private AllUnitSkillPassiveTooltip passiveSkill = null;
        [SerializeField]
        private AllUnitEquipmentsActiveTooltip weapon1 = null;
        [SerializeField]
        private AllUnitEquipmentsAllTooltip weapon2 = null;
        [SerializeField]
        private AllUnitEquipmentsAllTooltip weapon3 = null;
        [SerializeField]
        private AllUnitEquipmentsPassiveTooltip protector1 = null;
        [SerializeField]
        private AllUnitEquipmentsPassiveTooltip protector2 = null;
        [SerializeField]
        private AllUnitEquipmentsNameTooltip accessory = null;
        [SerializeField]
        private AllUnitRuneTooltip rune = null;
        /// <summary>
        /// The most recently created tooltip; each SetData call with data replaces this reference
        /// with a new instance.
        /// </summary>
        private GameObject toolTip = null;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (toolTip == null)
                return;
            toolTip.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (toolTip == null)
                return;
            toolTip.SetActive(false);
        }

        public void SetData(Equipments info)
        {
            if (info == null)
                return;

            // Counts how many elements are above zero, not the size of the values. For example,
            // fire 30, water 5 and the rest 0 gives attackCnt 2.
            int attackCnt = 0;
            attackCnt += 0 < info.attackFire ? 1 : 0;
            attackCnt += 0 < info.attackWater ? 1 : 0;
            attackCnt += 0 < info.attackWind ? 1 : 0;
            attackCnt += 0 < info.attackEarth ? 1 : 0;
            attackCnt += 0 < info.attackThunder ? 1 : 0;
            attackCnt += 0 < info.attackHoly ? 1 : 0;
            attackCnt += 0 < info.attackDark ? 1 : 0;

            int defenseCnt = 0;
            defenseCnt += 0 < info.defenseFire ? 1 : 0;
            defenseCnt += 0 < info.defenseWater ? 1 : 0;
            defenseCnt += 0 < info.defenseWind ? 1 : 0;
            defenseCnt += 0 < info.defenseEarth ? 1 : 0;
            defenseCnt += 0 < info.defenseThunder ? 1 : 0;
            defenseCnt += 0 < info.defenseHoly ? 1 : 0;
            defenseCnt += 0 < info.defenseDark ? 1 : 0;

            // Part type 0 is handled as a weapon, 1 as armor, and any other value as an accessory.
            if (info.partType == 0L)
            {
                //武器
                if (attackCnt < 4 && defenseCnt == 0)
                {
                    // A weapon with fewer than four attack elements and no defense element, such
                    // as attackCnt 2 and defenseCnt 0, uses weapon1.
                    var go = Instantiate(weapon1);
                    go.transform.SetParent(toolTipContainer.transform);
                    go.transform.localPosition = new Vector2(positionX, positionY);
                    go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
                    // Created inactive so it stays hidden until OnPointerEnter.
                    go.gameObject.SetActive(false);
                    go.Setup(info);
                    toolTip = go.gameObject;
                }
                else if (attackCnt < 4 && defenseCnt < 4)
                {
                    // A weapon reaching here has at least one defense element and fewer than four
                    // of each kind, such as attackCnt 2 and defenseCnt 1.
                    var go = Instantiate(weapon2);
                    go.transform.SetParent(toolTipContainer.transform);
                    go.transform.localPosition = new Vector2(positionX, positionY);
                    go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
                    go.gameObject.SetActive(false);
                    go.Setup(info);
                    toolTip = go.gameObject;
                }
                else
                {
                    // Four or more attack elements, or four or more defense elements: attackCnt 4
                    // lands here whatever the defense count.
                    var go = Instantiate(weapon3);
                    go.transform.SetParent(toolTipContainer.transform);
                    go.transform.localPosition = new Vector2(positionX, positionY);
                    go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
                    go.gameObject.SetActive(false);
                    go.Setup(info);
                    toolTip = go.gameObject;
                }
            }
            else if (info.partType == 1L)
            {
                //防具
                if (attackCnt == 0 && defenseCnt < 4)
                {
                    // Armor with no attack element and fewer than four defense elements, such as
                    // defenseCnt 3, uses protector1.
                    var go = Instantiate(protector1);
                    go.transform.SetParent(toolTipContainer.transform);
                    go.transform.localPosition = new Vector2(positionX, positionY);
                    go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
                    go.gameObject.SetActive(false);
                    go.Setup(info);
                    toolTip = go.gameObject;
                }
                else if (attackCnt == 0 && 4 <= defenseCnt)
                {
                    // Armor with no attack element and four or more defense elements, such as all
                    // seven, uses protector2.
                    var go = Instantiate(protector2);
                    go.transform.SetParent(toolTipContainer.transform);
                    go.transform.localPosition = new Vector2(positionX, positionY);
                    go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
                    go.gameObject.SetActive(false);
                    go.Setup(info);
                    toolTip = go.gameObject;
                }
                else if (attackCnt < 4 && defenseCnt < 4)
                {
                    // Armor with at least one attack element falls through to the same two weapon
                    // tooltips, split at four elements as for weapons.
                    var go = Instantiate(weapon2);
                    go.transform.SetParent(toolTipContainer.transform);
                    go.transform.localPosition = new Vector2(positionX, positionY);
                    go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
                    go.gameObject.SetActive(false);
                    go.Setup(info);
                    toolTip = go.gameObject;
                }
                else
                {
                    var go = Instantiate(weapon3);
                    go.transform.SetParent(toolTipContainer.transform);
                    go.transform.localPosition = new Vector2(positionX, positionY);
                    go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
                    go.gameObject.SetActive(false);
                    go.Setup(info);
                    toolTip = go.gameObject;
                }
            }
            else
            {
                // Any part type other than 0 or 1 gets the accessory tooltip, whatever the element
                // counts.
                var go = Instantiate(accessory);
                go.transform.SetParent(toolTipContainer.transform);
                go.transform.localPosition = new Vector2(positionX, positionY);
                go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
                go.gameObject.SetActive(false);
                go.Setup(info);
                toolTip = go.gameObject;
            }
        }

        public void SetData(Skill info)
        {
            if (info == null)
                return;

            // A skill whose active field is null gets the passive-skill tooltip; any other skill
            // gets the active-skill one.
            if (info.active == null)
            {
                //パッシブスキル
                var go = Instantiate(passiveSkill);
                go.transform.SetParent(toolTipContainer.transform);
                go.transform.localPosition = new Vector2(positionX, positionY);
                go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
                go.gameObject.SetActive(false);
                go.Setup(info);
                toolTip = go.gameObject;
            }
            else
            {
                //アクティブスキル
                var go = Instantiate(activeSkill);
                go.transform.SetParent(toolTipContainer.transform);
                go.transform.localPosition = new Vector2(positionX, positionY);
                go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
                go.gameObject.SetActive(false);
                go.Setup(info);
                toolTip = go.gameObject;
            }
        }

        public void SetData(Rune info)
        {
            if (info == null)
                return;

            // Runes have a single tooltip prefab, placed the same way as the others.
            var go = Instantiate(rune);
            go.transform.SetParent(toolTipContainer.transform);
            go.transform.localPosition = new Vector2(positionX, positionY);
            go.transform.localScale = Vector3.one;  //おそらくScaleが変になってるのでオーバーライド
            go.gameObject.SetActive(false);
            go.Setup(info);
            toolTip = go.gameObject;
        }
    }
}
