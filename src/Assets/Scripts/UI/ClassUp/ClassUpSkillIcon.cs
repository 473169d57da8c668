/*
 * Shows a skill's name and its icon sprite, loaded from an asset bundle by icon id. It uses the
 * active part when present and otherwise the passive part.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class ClassUpSkillIcon : MonoBehaviour
    {
        [SerializeField] private Image iconImage;
        [SerializeField] private Text nameText;
    
        public void Setup(Skill skillInfo)
        {
            // When both parts are null, the name and sprite keep their previous values.
            if(skillInfo.active != null)
            {
                nameText.text = skillInfo.active.activeSkillName;
                iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetActiveSkillIconPath((int)skillInfo.active.activeSkillIconId));
            }
            else if(skillInfo.passive != null)
            {
                nameText.text = skillInfo.passive.passiveSkillName;
                iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetPassiveSkillIconPath((int)skillInfo.passive.passiveSkillIconId));
            }
        }
    }
}
