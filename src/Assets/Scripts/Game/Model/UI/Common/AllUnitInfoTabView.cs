/*
 * Fills one unit's info tab from a Card. Setup stores the card in m_cardInfo, writes the texts,
 * toggles the badges, colors the soul count and fills the gauges. It then calls SetJobIcon and
 * SetRunesIcon, which read m_cardInfo, so they depend on Setup having stored the card first. Both
 * helpers destroy the current children of their base objects before creating new prefab instances,
 * so a later Setup replaces the old icons. Unity defers the actual destruction until the end of
 * the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class AllUnitInfoTabView : MonoBehaviour
    {

        static class Constants
        {
            #region 定数

			//属性パラメータの列数
			public const int AttributeColumnNum = 3;

			#endregion
        }

		/// <summary>
		/// The card passed to the latest Setup, read by the icon helpers.
		/// </summary>
		private Models.Card m_cardInfo;

		#region テキスト
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text levelText;
		[SerializeField]
		private Text expText;
		[SerializeField]
		private Text soulText;
		#endregion

		#region アイコン類
		[SerializeField]
		private GameObject veryIcon;
		[SerializeField]
		private GameObject mainIcon;
		[SerializeField]
		private SquadIcon squadIcon;
		[SerializeField]
		private GameObject leaderIcon;
		[SerializeField]
		private GameObject jobIconBase;
		[SerializeField]
		private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
		[SerializeField]
		private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
		[SerializeField]
		private JobBasisIcon jobBasisIconPrefab;
		
		[SerializeField]
		private TrustGuage trustGuage;

		[SerializeField]
		private ExpGuage expGuage;

		[SerializeField]
		private TribeSetIcon tribeSetIcon;

		/// <summary>
		/// The first rune goes under runeIconBase1 and every later rune goes under runeIconBase2.
		/// </summary>
		[SerializeField]
		private GameObject runeIconBase1;
		[SerializeField]
		private GameObject runeIconBase2;
		[SerializeField]
		private GameObject runeIconPrefab;
		#endregion

		#region ステータステキスト
		/// <summary>
		/// Setup null-checks each of these, so a layout may leave any of them unassigned. The texts
		/// and icons above are used without a check.
		/// </summary>
		[SerializeField]
		private Text maxHpText;
		[SerializeField]
		private Text attackText;
		[SerializeField]
		private Text mattackText;
		[SerializeField]
		private Text defenceText;
		[SerializeField]
		private Text mdefenceText;
		[SerializeField]
		private Text criticalText;
		[SerializeField]
		private Text evasionText;
		#endregion

        #region メッソッド

		//カード情報セット
		public void Setup(Models.Card card)
		{
			m_cardInfo = card;
			nameText.text = card.cardName;
			levelText.text = card.level.ToString();
			veryIcon.SetActive((card.isLvMax));
			mainIcon.SetActive((card.mainCard));
			expText.text = card.exp.ToString();
			soulText.text = card.soul.ToString() + "/" + card.maxSoul.ToString();
			if(maxHpText != null)
			{
				maxHpText.text = card.maxHp.ToString();
			}
			if(attackText != null)
			{
				attackText.text = card.attack.ToString();
			}
			if(mattackText != null)
			{
				mattackText.text = card.mattack.ToString();
			}
			if(defenceText != null)
			{
				defenceText.text = card.defense.ToString();
			}
			if(mdefenceText != null)
			{
				mdefenceText.text = card.mdefense.ToString();
			}
			if(criticalText != null)
			{
				criticalText.text = card.critical.ToString() + "%";
			}
			if(evasionText != null)
			{
				evasionText.text = card.evasion.ToString() + "%";
			}

			// Zero soul is red. Otherwise, a maxSoul of 0 or a ratio under 26% is yellow, and the
			// maxSoul test comes first so the division never runs with a zero divisor. For
			// example, 25 of 100 gives 25 < 26 and is yellow, while 26 of 100 is white.
			if(card.soul == 0)
			{
				soulText.color = Color.red;
			}
			else if(card.maxSoul == 0 || (((float)card.soul / (float)card.maxSoul) * 100 < 26))
			{
				soulText.color = Color.yellow;
			}
			else
			{
				soulText.color = Color.white;
			}

			SetJobIcon();

			// Only location 1 shows the squad badge, numbered from 1, so deckIndex 0 shows "1".
			if(m_cardInfo.location == 1)
			{
				squadIcon.gameObject.SetActive(true);
				squadIcon.ChangeTexture((m_cardInfo.deckIndex+1).ToString());
			}
			else
			{
				squadIcon.gameObject.SetActive(false);
			}
			leaderIcon.SetActive(m_cardInfo.leader);
			// Both gauges get progress within the current level. For example, trustExp 150,
			// startTrustExp 100 and nextTrustExp 200 pass 50 out of 100.
			trustGuage.SetTrustInfo(m_cardInfo.trustLevel, m_cardInfo.trustExp - m_cardInfo.startTrustExp, m_cardInfo.nextTrustExp - m_cardInfo.startTrustExp);
			expGuage.SetExpInfo(m_cardInfo.exp - m_cardInfo.startExp, m_cardInfo.nextExp - m_cardInfo.startExp);
			tribeSetIcon.SetTribeInfo(m_cardInfo.tribe.ToString(), m_cardInfo.parentTribe1.ToString(), m_cardInfo.parentTribe2.ToString(), m_cardInfo.generation.ToString());
			SetRunesIcon();
		}

		//刻印のセット
		void SetRunesIcon()
		{
			// If either rune base is missing, nothing is cleared or created.
			if(runeIconBase1 == null || runeIconBase2 == null)
			{
				return;
			}

			foreach (Transform child in runeIconBase1.transform)
			{
				GameObject.Destroy(child.gameObject);
			}

			foreach (Transform child in runeIconBase2.transform)
			{
				GameObject.Destroy(child.gameObject);
			}

			if(m_cardInfo.runesList != null)
			{
				int count = 0;
				foreach(Rune item in m_cardInfo.runesList)
				{
					// Each rune gets a new instance, whose AllUnitRuneIcon component is filled
					// from that rune.
					GameObject icon = GameObject.Instantiate(runeIconPrefab) as GameObject;
					AllUnitRuneIcon allUnitRuneIcon = icon.GetComponent<AllUnitRuneIcon>();
					allUnitRuneIcon.Setup(item);

					if(count == 0)
					{
						icon.transform.SetParent(runeIconBase1.transform);
					}
					else
					{
						icon.transform.SetParent(runeIconBase2.transform);
					}
					icon.transform.localPosition = new Vector3(0, 0, 0);
					// Every rune icon is placed at its parent's origin at 0.74 scale, so extra
					// runes under runeIconBase2 all sit at the same spot.
					icon.transform.localScale = new Vector3(0.74f, 0.74f, 1f);
					count++;
				}
			}
		}


		private void SetJobIcon()
		{
			// jobIconBase is not null-checked, unlike the rune bases.
			foreach (Transform child in jobIconBase.transform)
			{
				GameObject.Destroy(child.gameObject);
			}

			// Rank 1 uses the basis icon and shows law if it is positive, otherwise chaos if that
			// is positive. Rank 2 picks the holy prefab for positive law, or else the dark prefab
			// for positive chaos. Any other rank, or a rank 2 card with neither value positive,
			// leaves the base empty after clearing.
			if(m_cardInfo.jobRank == 1)
			{
				JobBasisIcon icon = GameObject.Instantiate(jobBasisIconPrefab) as JobBasisIcon;
				icon.transform.SetParent(jobIconBase.transform);
				icon.transform.localPosition = Vector3.zero;
				icon.transform.localScale = Vector3.one;
				icon.ChangeTexture(m_cardInfo.jobId.ToString());

				if(0 < m_cardInfo.law)
				{
					icon.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
				}
				else if(0 < m_cardInfo.chaos)
				{
					icon.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
				}
			}
			else if(m_cardInfo.jobRank == 2)
			{
				if(0 < m_cardInfo.law)
				{
					JobSeniorHolyIcon icon = GameObject.Instantiate(jobSeniorHolyIconPrefab) as JobSeniorHolyIcon;
					icon.transform.SetParent(jobIconBase.transform);
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = Vector3.one;
					icon.ChangeTexture(m_cardInfo.jobId.ToString());
				}
				else if(0 < m_cardInfo.chaos)
				{
					JobSeniorDarkIcon icon = GameObject.Instantiate(jobSeniorDarkIconPrefab) as JobSeniorDarkIcon;
					icon.transform.SetParent(jobIconBase.transform);
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = Vector3.one;
					icon.ChangeTexture(m_cardInfo.jobId.ToString());
				}
			}
		}

		#endregion
    }
}
