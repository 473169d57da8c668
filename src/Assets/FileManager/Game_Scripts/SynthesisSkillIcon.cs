/*
 * Loads a skill's icon sprite from the asset bundle service, using the active icon id when there
 * is active data, otherwise the passive one. SetGrayScale swaps in the gray material only when a
 * sprite was loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class SynthesisSkillIcon : MonoBehaviour
    {
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Material grayScaleMaterial;

        public void Setup(Skill skill)
        {
            // A skill with neither part leaves the sprite as it was.
            if(skill.active != null)
            {
                iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetActiveSkillIconPath((int)skill.active.activeSkillIconId), BundleCacheLevel.MIN, false);
            }
            else if(skill.passive != null)
            {
                iconImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetPassiveSkillIconPath((int)skill.passive.passiveSkillIconId), BundleCacheLevel.MIN, false);
            }
        }

        public void SetGrayScale()
        {
            // Without a sprite there is nothing to gray, so the material is left unchanged.
            if ( iconImage.sprite != null )
            {
                iconImage.material = grayScaleMaterial;
            }
        }
    }
}
