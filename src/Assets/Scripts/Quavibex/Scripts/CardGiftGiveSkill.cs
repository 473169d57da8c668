/*
 * Builds one gift-result row for an unlocked skill. It labels the row with the skill's name and
 * adds a matching active or passive skill icon under iconBase.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class CardGiftGiveSkill : MonoBehaviour
    {
        [SerializeField] private Text nameText;

        [SerializeField] private GameObject iconBase;

        [SerializeField] private AllUnitSkillActiveIcon activeIconPrefab;

        [SerializeField] private AllUnitSkillPassiveIcon passiveIconPrefab;

        public void Setup(Skill skill)
        {
            // The active skill wins if both are set; if neither is set, no text or icon is
            // written.
            if(skill.active != null)
            {
                nameText.text = "【奥義解放】" + skill.active.activeSkillName;

                var icon = Instantiate<AllUnitSkillActiveIcon>(activeIconPrefab);
                // Passing false keeps the prefab's local position, rotation and scale relative to
                // iconBase.
                icon.transform.SetParent(iconBase.transform , false);
                icon.Setup(skill);
            }
            else if(skill.passive != null)
            {
                nameText.text = "【奥義解放】" + skill.passive.passiveSkillName;

                var icon = Instantiate<AllUnitSkillPassiveIcon>(passiveIconPrefab);
                icon.transform.SetParent(iconBase.transform, false);
                icon.Setup(skill);
            }
        }


    }
}
