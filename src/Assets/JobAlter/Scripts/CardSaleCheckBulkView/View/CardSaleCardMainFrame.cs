/*
 * Fills a detail panel for one card: name, level, soul, job icon, equipment icons, small icon,
 * experience and trust gauges, and tribe info. Setup must run first, because GetAllImage reads the
 * stored card and the job icon Setup creates. GetAllImage and GetAllText then return the panel's
 * Images and Texts as lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Quavibex.Models;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class CardSaleCardMainFrame : MonoBehaviour
	{
		[SerializeField]
		private Text nameText;

		[SerializeField]
		private Text levelText;

		[SerializeField]
		private Text soulText;

		[SerializeField]
		private Text levelLabel;

		[SerializeField]
		private Text soulLabel;

		[SerializeField]
		private Text runeLabel;

		[SerializeField]
		private Text equipmentLabel;

		[SerializeField]
		private Text trustLevelText;

		[SerializeField]
		private GameObject jobIconBase;

		[SerializeField]
		private JobSeniorHolyIcon	jobSeniorHolyIconPrefab;

		[SerializeField]
		private JobSeniorDarkIcon	jobSeniorDarkIconPrefab;

		[SerializeField]
		private JobBasisIcon	jobBasisIconPrefab;

		[SerializeField]
		private SynthesisExpGauge	expGauge;

		[SerializeField]
		private AllUnitSmallCardIcon smallCardIcon;

		[SerializeField]
		private TrustGuage trustGuage;

		[SerializeField]
		private TribeSetIcon tribeSetIcon;

		[SerializeField]
		private GameObject marksInfo;

		[SerializeField]
		private GameObject equipmentsIconBase1;

		[SerializeField]
		private GameObject equipmentsIconBase2;

		[SerializeField]
		private GameObject equipmentsIconBase3;

		[SerializeField]
		private GameObject equipmentsIconBase4;

		[SerializeField]
		private GameObject equipmentsIconPrefab;


		private Card m_cardInfo;
		private GameObject m_jobIcon;

		/// <summary>
		/// exp is extra experience to preview. The gauge shows progress within the current level
		/// plus a simulated bar with exp added. For example, card exp 150, startExp 100, nextExp
		/// 300 and an extra 40 show 50/200 and 90/200.
		/// </summary>
		public void Setup(Quavibex.Models.Card card, long exp)
		{
			m_cardInfo = card;
			nameText.text = m_cardInfo.cardName;
			levelText.text = m_cardInfo.level.ToString();
			soulText.text = m_cardInfo.soul.ToString() + "/" +m_cardInfo.maxSoul.ToString();

			SetJobIcon();
			SetEquipmentsIcon();
			smallCardIcon.Setup(m_cardInfo);
			expGauge.SetExpInfo(m_cardInfo.exp - m_cardInfo.startExp, m_cardInfo.nextExp - m_cardInfo.startExp);
			// 経験値の計算
			expGauge.SetSimulateExpInfo((exp + m_cardInfo.exp - m_cardInfo.startExp), m_cardInfo.nextExp - m_cardInfo.startExp);
			// Trust is shown the same way, relative to the start value of its level.
			trustGuage.SetTrustInfo(m_cardInfo.trustLevel,m_cardInfo.trustExp - m_cardInfo.startTrustExp ,m_cardInfo.nextTrustExp - m_cardInfo.startTrustExp);
			tribeSetIcon.SetTribeInfo(m_cardInfo.tribe.ToString(),m_cardInfo.parentTribe1.ToString(),m_cardInfo.parentTribe2.ToString(),m_cardInfo.generation.ToString());
		}

		public List<Image> GetAllImage()
		{
			var images = new List<Image>();
			var objects = new List<GameObject>{ expGauge.gameObject, smallCardIcon.gameObject, trustGuage.gameObject, tribeSetIcon.gameObject, marksInfo.gameObject};
			foreach(var obj in objects)
				foreach(var image in obj.GetComponentsInChildren<Image>())
					images.Add(image);

			// For rank 1, the Image of each direct child of the icon is collected; for other
			// ranks, the icon's own Image. m_jobIcon is set only by SetJobIcon.
			if(m_cardInfo.jobRank == 1)
				foreach(var image in m_jobIcon.transform)
					images.Add(((Transform)image).GetComponent<Image>());
			else
				images.Add(m_jobIcon.GetComponent<Image>());

			return images;
		}

		public List<Text> GetAllText()
		{
			var Texts = new List<Text>{ levelText, soulText, levelLabel, soulLabel, nameText, runeLabel, equipmentLabel, trustLevelText};
			return Texts;
		}


		/// <summary>
		/// Clears old children first. Rank 1 gets a basic icon that shows law if positive,
		/// otherwise chaos if positive. Rank 2 gets a senior holy or dark icon chosen by the same
		/// test. Other ranks get no icon, and so does a rank 2 card with neither value positive.
		/// </summary>
		private void SetJobIcon()
		{
			foreach(Transform child in jobIconBase.transform)
				Destroy(child.gameObject);

			if(m_cardInfo.jobRank == 1)
			{
				var jobBasisIcon	= Instantiate(jobBasisIconPrefab) as JobBasisIcon;
				jobBasisIcon.transform.SetParent(jobIconBase.transform);
				jobBasisIcon.transform.localPosition = Vector3.zero;
				jobBasisIcon.transform.localScale = Vector3.one;
				jobBasisIcon.ChangeTexture(m_cardInfo.jobId.ToString());
				if(0 < m_cardInfo.law)
					jobBasisIcon.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
				else if(0 < m_cardInfo.chaos)
					jobBasisIcon.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
				m_jobIcon = jobBasisIcon.gameObject;
			}
			else if(m_cardInfo.jobRank == 2)
			{
				if(0 < m_cardInfo.law) {
					var icon	= Instantiate(jobSeniorHolyIconPrefab) as JobSeniorHolyIcon;
					icon.transform.SetParent(jobIconBase.transform);
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = Vector3.one;
					icon.ChangeTexture(m_cardInfo.jobId.ToString());
					m_jobIcon = icon.gameObject;
				}
				else if(0 < m_cardInfo.chaos) {
					var icon	= Instantiate(jobSeniorDarkIconPrefab) as JobSeniorDarkIcon;
					icon.transform.SetParent(jobIconBase.transform);
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = Vector3.one;
					icon.ChangeTexture(m_cardInfo.jobId.ToString());
					m_jobIcon = icon.gameObject;
				}
			}
		}

		/// <summary>
		/// Places one icon per equipment in the base for partSlot 0 to 3. An icon with any other
		/// slot is still created and set up but gets no slot parent. Nothing is made when the list
		/// is null.
		/// </summary>
		private void SetEquipmentsIcon()
		{
			if(m_cardInfo.equipmentList == null) return;

			foreach(var equipments in m_cardInfo.equipmentList)
			{
				var equipmentIcon	= Instantiate(equipmentsIconPrefab) as GameObject;
				switch(equipments.partSlot)
				{
					case 0:
						equipmentIcon.transform.SetParent(equipmentsIconBase1.transform);
						break;
					case 1:
						equipmentIcon.transform.SetParent(equipmentsIconBase2.transform);
						break;
					case 2:
						equipmentIcon.transform.SetParent(equipmentsIconBase3.transform);
						break;
					case 3:
						equipmentIcon.transform.SetParent(equipmentsIconBase4.transform);
						break;
					default:
						break;
				}
				// Scale and position are set after parenting, so they apply relative to the slot
				// base.
				equipmentIcon.transform.localScale = new Vector2(0.68f,0.68f);
	            equipmentIcon.transform.localPosition = Vector2.zero;
				var equipmentIconFrame	= equipmentIcon.GetComponent<AllUnitEquipmentsIcon>();
				equipmentIconFrame.Setup(equipments);
			}		
		}
	}
}
