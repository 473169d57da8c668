/*
 * Shows a card's seven stats in two columns. The base column holds the base parameter plus all
 * rune bonuses, and the rune column gets the bonus alone. Setup runs in a fixed order: zero the
 * running totals, clear the rune texts, sum the bonuses from both rune effect lists, then write
 * the base and rune columns. The totals are fields, so without the reset a second Setup on the
 * same view would add onto the previous card's bonuses.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
	public class AllUnitInfoDetailAbilityView : MonoBehaviour
	{
		[SerializeField]
		private Text baseHpText;

		[SerializeField]
		private Text baseStrText;

		[SerializeField]
		private Text baseInteText;

		[SerializeField]
		private Text baseVitText;

		[SerializeField]
		private Text baseDexText;

		[SerializeField]
		private Text baseAgiText;

		[SerializeField]
		private Text baseLukText;

		[SerializeField]
		private Text runeHpText;

		[SerializeField]
		private Text runeStrText;

		[SerializeField]
		private Text runeInteText;

		[SerializeField]
		private Text runeVitText;

		[SerializeField]
		private Text runeDexText;

		[SerializeField]
		private Text runeAgiText;

		[SerializeField]
		private Text runeLukText;

		private Models.Card m_cardInfo;

		/// <summary>
		/// Running rune-bonus totals, one per stat, summed in SetRuneParam and zeroed by
		/// SetInitializationParam.
		/// </summary>
		private long m_runetHp;

		private long m_runetStr;

		private long m_runetInte;

		private long m_runetVit;

		private long m_runetDex;

		private long m_runetAgi;

		private long m_runetLuk;

		public void Setup(Models.Card card)
		{
			m_cardInfo = card;

			SetInitializationParam();

			this.runeHpText.text = string.Empty;
			this.runeStrText.text = string.Empty;
			this.runeInteText.text = string.Empty;
			this.runeVitText.text = string.Empty;
			this.runeDexText.text = string.Empty;
			this.runeAgiText.text = string.Empty;
			this.runeLukText.text = string.Empty;

			SetRuneParam();
			SetBaseText();

			SetRuneText();
		}

		private void SetInitializationParam() 
		{
			m_runetHp = 0;
			m_runetStr = 0;
			m_runetInte = 0;
			m_runetVit = 0;
			m_runetDex = 0;
			m_runetAgi = 0;
			m_runetLuk = 0;
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		private void SetRuneParam() 
		{
			// A null list is skipped. Normal and special rune effects add into the same totals.
			if (m_cardInfo.runeEffctsList != null) {
				foreach(var runeEffects in m_cardInfo.runeEffctsList) {
					m_runetHp += runeEffects.maxHp;
					m_runetStr += runeEffects.str;
					m_runetInte += runeEffects.inte;
					m_runetVit += runeEffects.vit;
					// The Dex total is fed from the effects' pie field, just as the Dex text reads
					// baseParameter.pie.
					m_runetDex += runeEffects.pie;
					m_runetAgi += runeEffects.agi;
					m_runetLuk += runeEffects.luk;
				}
			}

			if (m_cardInfo.runeSpecialEffctsList != null) {
				foreach(var runeEffects in m_cardInfo.runeSpecialEffctsList) {
					m_runetHp += runeEffects.maxHp;
					m_runetStr += runeEffects.str;
					m_runetInte += runeEffects.inte;
					m_runetVit += runeEffects.vit;
					m_runetDex += runeEffects.pie;
					m_runetAgi += runeEffects.agi;
					m_runetLuk += runeEffects.luk;
				}
			}
		}

		private void SetBaseText()
		{
			// Worked example: a base maxHp of 100 with rune effects of +20 and +5 shows 125 here,
			// while the rune column receives 25.
			this.baseHpText.text = (m_cardInfo.baseParameter.maxHp + m_runetHp).ToString();
			this.baseStrText.text = (m_cardInfo.baseParameter.str + m_runetStr).ToString();
			this.baseInteText.text = (m_cardInfo.baseParameter.inte + m_runetInte).ToString();
			this.baseVitText.text = (m_cardInfo.baseParameter.vit + m_runetVit).ToString();
			this.baseDexText.text = (m_cardInfo.baseParameter.pie + m_runetDex).ToString();
			this.baseAgiText.text = (m_cardInfo.baseParameter.agi + m_runetAgi).ToString();
			this.baseLukText.text = (m_cardInfo.baseParameter.luk + m_runetLuk).ToString();
		}


		private void SetRuneText() 
		{
			// Each rune text gets the summed bonus alone, written through
			// AllUnitComponet.SetTextNumOrBlank.
			AllUnitComponet.SetTextNumOrBlank(this.runeHpText, m_runetHp);
			AllUnitComponet.SetTextNumOrBlank(this.runeStrText, m_runetStr);
			AllUnitComponet.SetTextNumOrBlank(this.runeInteText, m_runetInte);
			AllUnitComponet.SetTextNumOrBlank(this.runeVitText, m_runetVit);
			AllUnitComponet.SetTextNumOrBlank(this.runeDexText, m_runetDex);
			AllUnitComponet.SetTextNumOrBlank(this.runeAgiText, m_runetAgi);
			AllUnitComponet.SetTextNumOrBlank(this.runeLukText, m_runetLuk);
		}
	}
}
