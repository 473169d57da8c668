/*
 * Fills one card slot in the special-skill picker from a battle unit. It sets the card and
 * skill-name sprites, slot number, job icon, description and point cost, plus a click handler that
 * reports the unit's slot. Initialize then checks three conditions in order: stun, a spent entry
 * in specialSkills, and vitality below the skill's point cost. The first that applies greys the
 * icon via Deactivate, shows the matching status label and returns false. Only when none applies
 * does Activate restore colours and enable the button, and Initialize returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Battle;
using Quavibex.Models;
using System;

namespace Quavibex
{
    public class SpecialSkillCardIcon : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        [SerializeField]
        private Image cardImage;
        [SerializeField]
        private Image textImage;
        [SerializeField]
        private SquadIcon squadIcon;
        [SerializeField]
        private TribeSetIcon tribeSetIcon;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private Text valueText;

        [SerializeField]
        private Material grayScaleMaterial;

        [SerializeField] private Text shortageText;
        [SerializeField] private Text disableText;
        [SerializeField] private Text usedText;
        [SerializeField] private JobIconManager jobIcon;

        public bool Initialize(Models.Unit unit, long vitality, JsonDictionary specialSkills, Action<long> onClick)
        {
            var service = SingletonComponent<AssetBundleService>.Instance;

            this.cardImage.sprite = service.LoadAsset<UnityEngine.Sprite>(ImageHelper.GetCardIconLPath(unit.cardId));
            // Slots are zero-based and the squad label is one-based, so slot 0 shows "1".
            this.squadIcon.ChangeTexture((unit.slot + 1).ToString());

            var specialSkill = SingletonComponent<MasterService>.Instance.Get<Queries.SpecialSkills>();
            var skill = specialSkill.rows.Find(i => i.specialSkillId == unit.specialSkillId);
            this.textImage.sprite = service.LoadAsset<UnityEngine.Sprite>(ImageHelper.GetSpecialSkillNameSPath(unit.specialSkillId));
            this.descriptionText.text = skill.description;
            this.valueText.text = $"秘術力：<color=yellow>{skill.specialSkillPoint}</color>";
            // The handler receives the unit's slot, not its card or skill id.
            this.button.OnClickAsObservable().Subscribe(_ => onClick(unit.slot));

            jobIcon.Setup(unit);

            if (unit.isStun)
            {
                Deactivate();
                disableText.gameObject.SetActive(true);
                usedText.gameObject.SetActive(false);
                shortageText.gameObject.SetActive(false);
                textImage.gameObject.SetActive(false);
                return false;
            }

            // The entry for this slot, keyed by the slot number as a string, counts as spent when
            // it equals 0. A null dictionary skips this check.
            var useableSpecialSkill = specialSkills != null && (int)specialSkills[unit.slot.ToString()] == 0;

            if (useableSpecialSkill)
            {
                // Deactivate runs before the labels are toggled, so it greys whichever children
                // are active at that moment.
                Deactivate();
                disableText.gameObject.SetActive(true);
                usedText.gameObject.SetActive(true);
                shortageText.gameObject.SetActive(false);
                textImage.gameObject.SetActive(false);
                return false;
            }
            // For example, vitality 3 against a point cost of 5 shows the shortage label.
            if (vitality < skill.specialSkillPoint)
            {
                // 秘術力不足
                Deactivate();
                shortageText.gameObject.SetActive(true);
                disableText.gameObject.SetActive(false);
                usedText.gameObject.SetActive(false);
                textImage.gameObject.SetActive(false);
                return false;
            }
            else
            {
                disableText.gameObject.SetActive(false);
                shortageText.gameObject.SetActive(false);
                usedText.gameObject.SetActive(false);
                // textImage is switched on before Activate because GetComponentsInChildren skips
                // inactive objects by default. This way its material and colour are reset too.
                textImage.gameObject.SetActive(true);
                Activate();
            }
            return true;
        }

        void Activate()
        {
            // A null material falls back to the default UI material, which undoes Deactivate's
            // grayscale.
            Array.ForEach(this.GetComponentsInChildren<Image>(), i => i.material = null);
            Array.ForEach(this.GetComponentsInChildren<Text>(), i =>
            {
                // The three status labels keep their own colours in both states.
                if (shortageText != i && disableText != i && usedText != i)
                {
                    i.color = Color.white;
                }
            });
            
            this.button.interactable = true;
        }

        void Deactivate()
        {
            Array.ForEach(this.GetComponentsInChildren<Image>(), i => i.material = this.grayScaleMaterial);
            Array.ForEach(this.GetComponentsInChildren<Text>(), i =>
            {
                if (shortageText != i && disableText != i && usedText != i)
                {
                    i.color = Color.gray;
                }
            });
            this.button.interactable = false;
        }
    }
}
