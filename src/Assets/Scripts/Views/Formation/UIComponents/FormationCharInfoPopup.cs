/*
 * Fills a character info popup from a Card, or blanks it. Setup shows the popup and both icons and
 * writes each stat, while SetupNoParam shows the popup with the icons hidden and "--" in every
 * text. Both go through SetActive, which toggles the whole GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class FormationCharInfoPopup : MonoBehaviour
    {
        [SerializeField] TribeIcon tribeIcon = default;
        [SerializeField] JobIconManager jobIcon = default;
        [SerializeField] Text levelText = default;
        [SerializeField] Text soulText = default;
        [SerializeField] Text charNameText = default;
        [SerializeField] Text hpText = default;
        [SerializeField] Text attackText = default;
        [SerializeField] Text mattackText = default;
        [SerializeField] Text criticalText = default;
        [SerializeField] Text defenceText = default;
        [SerializeField] Text mdefenceText = default;
        [SerializeField] Text evasionText = default;

        public void Setup(Card card)
        {
            SetActive(true);

            // The icons are switched back on because SetupNoParam hides them.
            tribeIcon.gameObject.SetActive(true);
            jobIcon.gameObject.SetActive(true);

            // キャラの種族と職業を表示。
            tribeIcon.ChangeTexture(card.tribe.ToString());
            jobIcon.Setup(card);

            levelText.text = card.level.ToString();
            // Soul is written as current over max, e.g. 3 and 5 give "3/5".
            soulText.text = card.soul + "/" + card.maxSoul;
            charNameText.text = card.cardName;
            hpText.text = card.maxHp.ToString();
            attackText.text = card.attack.ToString();
            mattackText.text = card.mattack.ToString();
            // Critical and evasion get a percent sign, e.g. 15 gives "15%"; the other stats are
            // plain numbers.
            criticalText.text = card.critical + "%";
            defenceText.text = card.defense.ToString();
            mdefenceText.text = card.mdefense.ToString();
            evasionText.text = card.evasion + "%";
        }

        public void SetupNoParam()
        {
            SetActive(true);

            // The icons are hidden instead of being given placeholder textures.
            tribeIcon.gameObject.SetActive(false);
            jobIcon.gameObject.SetActive(false);

            levelText.text = "--";
            soulText.text = "--";
            charNameText.text = "--";
            hpText.text = "--";
            attackText.text = "--";
            mattackText.text = "--";
            criticalText.text = "--";
            defenceText.text = "--";
            mdefenceText.text = "--";
            evasionText.text = "--";
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
