/*
 * Fills one card tile on the special-skill tab. The character, job and squad icons are always
 * shown, then the card's specialSkillId is looked up in the SpecialSkills master rows. When a row
 * is found, its name image, description, point cost and tribe lineage (own tribe, both parent
 * tribes and the card's generation) are shown. When none is found, those four widgets are hidden
 * instead.
 */
using Quavibex.Models;
using Quavibex.Queries;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class CardForSpecialSkills : MonoBehaviour
    {
        [SerializeField]
        private Image characterIcon;
        [SerializeField]
        private JobIconManager jobIcon;
        [SerializeField]
        private SquadIcon squadIcon;
        [SerializeField]
        private Image specialSkillNameIcon;
        [SerializeField]
        private Text specialSkillDescription;
        [SerializeField]
        private Text specialSkillPoint;
        [SerializeField]
        private TribeSetIcon tribeIcon;

        public void Setup(Quavibex.Models.Card card)
        {
            this.characterIcon.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(card.cardId));
            this.jobIcon.Setup(card);
            this.squadIcon.ChangeTexture(card.deckIndex.ToString());

            //特技欄
            Quavibex.Models.SpecialSkill info = SingletonComponent<MasterService>.Instance.Get<SpecialSkills>().rows.Find(j => j.specialSkillId == card.specialSkillId);
            // No master row matches this card's specialSkillId, so the skill widgets are hidden
            // and the method returns before info is read.
            if (info == null)
            {
                this.specialSkillNameIcon.gameObject.SetActive(false);
                this.specialSkillDescription.gameObject.SetActive(false);
                this.specialSkillPoint.gameObject.SetActive(false);
                this.tribeIcon.gameObject.SetActive(false);
                return;
            }
            this.specialSkillNameIcon.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetSpecialSkillNameSPath(card.specialSkillId));
            this.specialSkillDescription.text = info.description;
            this.specialSkillPoint.text = info.specialSkillPoint.ToString();
            this.tribeIcon.SetTribeInfo(info.tribe.ToString(), info.parent1Tribe.ToString(), info.parent2Tribe.ToString(), card.generation.ToString());
        }
    }
}
