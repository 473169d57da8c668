/*
 * Fills a scroll pager with one skill icon per skill and shows a tooltip while an icon is pressed.
 * SetUp wires each icon's press callback to SetTooltipSkill and its release callback to
 * HideToolTipSkill, then hides both tooltips so none shows at first. The tooltip kind depends on
 * whether the skill has an active part.
 */
using System.Collections.Generic;
using UnityEngine;
using Quavibex.Models;

namespace Quavibex
{
    public class ClassUpResultCharSkill : MonoBehaviour
    {
        [SerializeField]
        private ClassUpSkillSetIcon setIconPrefab;
        [SerializeField]
        private ScrollPager scrollPager;
        [SerializeField]
        private SynthesisSkillActiveTooltip tooltipActiveSkill;
        [SerializeField]
        private SynthesisSkillPassiveTooltip tooltipPassiveSkill;
    
        public void SetUp(List<Skill> skillList)
        {
            // A null list creates no icons, but the tooltips are still hidden below.
            if (skillList != null)
            {
                foreach (var data in skillList)
                {
                    var setIcon = Instantiate (setIconPrefab);
                    scrollPager.SetChild (setIcon.gameObject);
                    setIcon.Setup(data);
                    // Plain assignment replaces any handler the icon already had, not adds to it.
                    setIcon.onPointDown = SetTooltipSkill;
                    setIcon.onPointUp = HideToolTipSkill;
                }
            }
            HideToolTipSkill ();
        }
    
        private void HideToolTipSkill()
        {
            tooltipActiveSkill.SetActive (false);
            tooltipPassiveSkill.SetActive (false);
        }
        
        private void SetTooltipSkill(Skill skillInfo, Transform targetIconTransform)
        {
            // Any skill without an active part takes the passive tooltip, even if its passive part
            // is also null.
            bool hasActive = (skillInfo.active != null);
            
            // Only the tooltip that is about to be shown gets moved.
            SetTooltipPosition(targetIconTransform, hasActive);
            
            if (hasActive)
            {
                tooltipActiveSkill.SetActive (true);
                tooltipActiveSkill.Setup(skillInfo);
                
                tooltipPassiveSkill.SetActive (false);
            }
            else
            {
                tooltipPassiveSkill.SetActive (true);
                tooltipPassiveSkill.Setup(skillInfo);
                
                tooltipActiveSkill.SetActive (false);
            }
        }
        
        private void SetTooltipPosition(Transform transform, bool isActive)
        {
            if(isActive)
            {
                // Fixed offset from the pressed icon, with z kept. For example, an icon at (100,
                // 200, 0) puts the tooltip at (146.5, 292.5, 0).
                tooltipActiveSkill.transform.position = new Vector3(transform.position.x + 46.5f, transform.position.y + 92.5f, transform.position.z);
            }
            else
            {
                tooltipPassiveSkill.transform.position = new Vector3(transform.position.x + 46.5f, transform.position.y + 92.5f, transform.position.z);
            }
        }
        
    }
}
