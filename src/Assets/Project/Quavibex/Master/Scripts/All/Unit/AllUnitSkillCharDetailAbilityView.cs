/*
 * Fills a stat panel from a Card: seven derived values (HP, attack, defence, evasion, magic
 * attack, magic defence, critical) and six base values, each label paired with a "change" label.
 * Setup stores the card and calls SetDefault, which writes every value label, blanks every change
 * label and resets the value colours to white. SetActive shows or hides the panel and leaves the
 * label contents as they are.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class AllUnitSkillCharDetailAbilityView : MonoBehaviour
    {
        // HP
        [SerializeField]
        private Text hpText;
        // ATK
        [SerializeField]
        private Text attackText;
        // DEF
        [SerializeField]
        private Text defenceText;
        // 回避
        [SerializeField]
        private Text evasionText;
        // 魔攻
        [SerializeField]
        private Text mattackText;
        // 魔防
        [SerializeField]
        private Text mdefenceText;
        // クリティカル
        [SerializeField]
        private Text criticalText;

        // HP
        [SerializeField]
        private Text changeHpText;
        // ATK
        [SerializeField]
        private Text changeAttackText;
        // DEF
        [SerializeField]
        private Text changeDefenceText;
        // 回避
        [SerializeField]
        private Text changeEvasionText;
        // 魔攻
        [SerializeField]
        private Text changeMattackText;
        // 魔防
        [SerializeField]
        private Text changeMdefenceText;
        // クリティカル
        [SerializeField]
        private Text changeCriticalText;


        // 体力
        [SerializeField]
        private Text strText;
        // 筋力
        [SerializeField]
        private Text vitText;
        // 防御力
        [SerializeField]
        private Text agiText;
        // 詠唱力
        [SerializeField]
        private Text inteText;
        // 集中力
        [SerializeField]
        private Text dexText;
        // 精神力
        [SerializeField]
        private Text lukText;

        // 体力
        [SerializeField]
        private Text changeStrText;
        // 筋力
        [SerializeField]
        private Text changeVitText;
        // 防御力
        [SerializeField]
        private Text changeAgiText;
        // 詠唱力
        [SerializeField]
        private Text changeInteText;
        // 集中力
        [SerializeField]
        private Text changeDexText;
        // 精神力
        [SerializeField]
        private Text changeLukText;

        /// <summary>
        /// Card that SetDefault reads from. It is null until Setup runs, so SetDefault must not run
        /// before Setup.
        /// </summary>
        private Card m_cardInfo;

        /// <summary>
        /// Stores the card and rewrites the whole panel at once. Calling it again with another card
        /// replaces every text and colour, because SetDefault assigns all of them.
        /// </summary>
        public void Setup(Card card)
        {
            m_cardInfo = card;
            SetDefault();
        }


        /// <summary>
        /// Puts the panel in its unmodified state: current card values in the value labels, empty
        /// change labels and white text. Any highlight colour applied to these labels is cleared
        /// here.
        /// </summary>
        private void SetDefault()
        {
            hpText.text = m_cardInfo.maxHp.ToString();
            attackText.text = m_cardInfo.attack.ToString();
            defenceText.text = m_cardInfo.defense.ToString();
            // Evasion and critical get a "%" suffix, so an evasion of 15 shows "15%". The other
            // derived values are shown as plain numbers.
            evasionText.text = m_cardInfo.evasion.ToString() + "%";
            mattackText.text = m_cardInfo.mattack.ToString();
            mdefenceText.text = m_cardInfo.mdefense.ToString();
            criticalText.text = m_cardInfo.critical.ToString() + "%";
            // Change labels are emptied because the default state compares against nothing.
            changeHpText.text = string.Empty;
            changeAttackText.text = string.Empty;
            changeDefenceText.text = string.Empty;
            changeEvasionText.text = string.Empty;
            changeMattackText.text = string.Empty;
            changeMdefenceText.text = string.Empty;
            changeCriticalText.text = string.Empty;

            // Resetting to white undoes any colour left on these labels from a previous display.
            hpText.color = Color.white;
            attackText.color = Color.white;
            defenceText.color = Color.white;
            evasionText.color = Color.white;
            mattackText.color = Color.white;
            mdefenceText.color = Color.white;
            criticalText.color = Color.white;

            // Base values follow the same pattern as the derived values, without a "%" suffix.
            strText.text = m_cardInfo.str.ToString();
            vitText.text = m_cardInfo.vit.ToString();
            agiText.text = m_cardInfo.agi.ToString();
            inteText.text = m_cardInfo.inte.ToString();
            dexText.text = m_cardInfo.pie.ToString();
            lukText.text = m_cardInfo.luk.ToString();
            changeStrText.text = string.Empty;
            changeVitText.text = string.Empty;
            changeAgiText.text = string.Empty;
            changeInteText.text = string.Empty;
            changeDexText.text = string.Empty;
            changeLukText.text = string.Empty;

            strText.color = Color.white;
            vitText.color = Color.white;
            agiText.color = Color.white;
            inteText.color = Color.white;
            dexText.color = Color.white;
            lukText.color = Color.white;
        }

        /// <summary>
        /// Toggles the panel's GameObject only. The texts set by Setup survive hiding and showing
        /// again.
        /// </summary>
        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }
    }
}
