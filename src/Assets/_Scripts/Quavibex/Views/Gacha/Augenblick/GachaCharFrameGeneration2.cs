/*
 * Extends the card frame with level text, race, generation and job icons. Initialized creates the
 * race and generation icons under their base objects and must run before SetData, because SetUpSub
 * calls into them. SetUpSub fills the level and icons from the stored card, and SetJobIcon picks
 * one job icon from the rank and the law and chaos values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	/// <summary>
	/// ガチャ結果の武将表示のベース
	/// </summary>
	public class GachaCharFrameGeneration2 : GachaCharFrameBase
	{
		// レベル
		[SerializeField] private Text levelText;

		// 種族
		private RaceIcon raceIcon;

		// 世代
		private GenerationIcon generationIcon;

		[SerializeField] private GameObject raceIconBase;
		[SerializeField] private GameObject generationIconBase;
		[SerializeField] private GameObject jobIconBase;

		[SerializeField] private RaceIcon raceIconPrefab;
		[SerializeField] private GenerationIcon generationIconPrefab;
		[SerializeField] private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
		[SerializeField] private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
		[SerializeField] private JobBasisIcon jobBasisIconPrefab;

		public override void Initialized()
		{
			raceIcon = Instantiate(raceIconPrefab);
			// worldPositionStays false keeps the prefab's local layout under the base object.
			raceIcon.gameObject.transform.SetParent(raceIconBase.transform, false);
			generationIcon = Instantiate(generationIconPrefab);
			generationIcon.gameObject.transform.SetParent(generationIconBase.transform, false);
		}

		public override void SetUpSub()
		{
			levelText.text = m_card.level.ToString();

			raceIcon.ChangeTexture (m_card.tribe.ToString ());
			raceIcon.gameObject.transform.localScale = new Vector2 (0.5f, 0.5f);
			generationIcon.ChangeTexture (m_card.generation.ToString ());

			SetJobIcon ();
		}

		private void SetJobIcon()
		{
			// 基礎
			if (m_card.jobRank == 1)
			{
				// Rank 1 always gets the basis icon; law above 0 then sets the holy count,
				// otherwise chaos above 0 sets the dark count.
				var icon = Instantiate(jobBasisIconPrefab);
				// SetParent keeps the world position here, so local position and scale are set
				// right after to place the icon at the base's origin at 0.7 scale.
				icon.transform.SetParent (jobIconBase.transform);
				icon.transform.localPosition = Vector3.zero;
				icon.transform.localScale = new Vector3 (0.7f, 0.7f, 1f);
				icon.ChangeTexture(m_card.jobId.ToString());

				// 上位職業
				if (0 < m_card.law)
				{
					icon.SetHolyNum (m_card.law, m_card.maxLaw);
				}
				else if (0 < m_card.chaos)
				{
					icon.SetDarkNum (m_card.chaos, m_card.maxChaos);
				}
			}
			// 上位
			else if (m_card.jobRank == 2)
			{
				// 上位【聖】
				if (0 < m_card.law)
				{
					// Rank 2 shows the holy icon when law is above 0, else the dark icon when
					// chaos is above 0; e.g. law 0 and chaos 3 give the dark icon, both 0 give
					// none, as does any rank other than 1 or 2.
					var icon = Instantiate(jobSeniorHolyIconPrefab);
					icon.transform.SetParent (jobIconBase.transform);
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = new Vector3 (0.7f, 0.7f, 1f);
					icon.ChangeTexture(m_card.jobId.ToString());
				}
				// 上位【魔】
				else if (0 < m_card.chaos)
				{
					var icon = Instantiate(jobSeniorDarkIconPrefab);
					icon.transform.SetParent (jobIconBase.transform);
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = new Vector3 (0.7f, 0.7f, 1f);
					icon.ChangeTexture(m_card.jobId.ToString());
				}
			}
		}
	}
}
