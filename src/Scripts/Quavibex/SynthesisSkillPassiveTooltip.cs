/*
 * A tooltip for a passive skill, built like the active one but with a single cached master table
 * for conditions. Awake blanks the texts and loads that table. Setup writes the condition name, a
 * fixed range text and the description, then shows the unlock requirement with the taller frame or
 * uses the normal frame. m_isActive tracks visibility so SwitchVisible can toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Quavibex
{
	public class SynthesisSkillPassiveTooltip : MonoBehaviour
	{
		[SerializeField] private Text passiveConditionsText = null;
		[SerializeField] private Text passiveRangeText = null;
		[SerializeField] private Text skillDescriptionText = null;
		[SerializeField] private Image frame = null;
		[SerializeField] private float normalHeight;
		[SerializeField] private float releaseHeight;
		[SerializeField] private Text releaseText = null;

		private List<Models.PassiveSkillConditionsType> m_passiveSkillConditionList = null;
		private bool m_isActive = false;

		void Awake ()
		{
			// 初期状態ではブランクを表示
			passiveConditionsText.text = "--";
			passiveRangeText.text = "--";
			skillDescriptionText.text = string.Empty;
			releaseText.text = string.Empty;

			// マスターから、状態ごとの文字を用意
			m_passiveSkillConditionList = SingletonComponent<MasterService>.Instance.Get<Queries.PassiveSkillConditionsType>().rows;

			// アクティブを初期化
			m_isActive = false;
		}

		public void SetActive(bool isActive)
		{
			m_isActive = isActive;
			this.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// When hidden, this shows the tooltip and fills it; when shown, it hides it without
		/// reading skillInfo.
		/// </summary>
		public void SwitchVisible(Models.Skill skillInfo)
		{
			this.gameObject.SetActive(!m_isActive);
			if (m_isActive == false)
			{
				Setup(skillInfo);
			}
				
			m_isActive = !m_isActive;
		}

		/// <summary>
		/// A null skillInfo keeps the blanks and leaves releaseText and the frame as they were.
		/// Otherwise, the skill's condition type must have a master row, since List.Find returns
		/// null when none matches.
		/// </summary>
		public void Setup(Models.Skill skillInfo)
		{
			SetBlank();

			// 表示するスキル情報が正しく存在していれば描画
			if (skillInfo != null)
			{
				// マスターから状態ごとの文字を取得
				Models.PassiveSkillConditionsType condition = m_passiveSkillConditionList.Find(j => j.passiveSkillConditionsType == skillInfo.passive.passiveSkillConditionType);

				// マスターから取得した文字を表示
				passiveConditionsText.text = condition.passiveSkillConditionsName;
				// The range is the same fixed text for every passive skill, so no table is read.
				passiveRangeText.text = "自分";
				skillDescriptionText.text = skillInfo.passive.passiveSkillDescription;

				// 解放されていなかったら解放情報を表示
				if(skillInfo.releaseStatus == Db.ReleaseStatus.Incomplete)
				{
					frame.rectTransform.sizeDelta = new Vector2(555f, releaseHeight);
					SetShowReleaseStatusFrame(skillInfo);
				}
				else
				{
					releaseText.gameObject.SetActive(false);
					frame.rectTransform.sizeDelta = new Vector2(555f, normalHeight);
				}
			}
		}

		/// <summary>
		/// Builds the text as the level, then the trust part when above zero, then the
		/// holy-and-dark part or a single job part, then the closing part. For example, level 30,
		/// trust 2 and Dark give "Lv.30+親愛度2+陰転身で解放".
		/// </summary>
		private void SetShowReleaseStatusFrame(Models.Skill skillInfo)
		{
			releaseText.text = "Lv." + skillInfo.releaseLevel.ToString();
					
			if (0 < skillInfo.releaseTrustLevel)
			{
				releaseText.text += "+親愛度" + skillInfo.releaseTrustLevel.ToString();
			}
			if (skillInfo.releaseType == Db.ReleaseType.HolyAndDark)
			{
				releaseText.text += "+陰陽転身";
			}
			else
			{
				if (skillInfo.releaseJobType == Db.ReleaseJobType.Holy)
				{
					releaseText.text += "+陽転身";
				}
				else if (skillInfo.releaseJobType == Db.ReleaseJobType.Dark)
				{
					releaseText.text += "+陰転身";
				}
			}
					
			releaseText.text += "で解放";

			releaseText.gameObject.SetActive(true);
		}

		/// <summary>
		/// Does not touch releaseText or the frame size.
		/// </summary>
		private void SetBlank()
		{
			// 表示するスキル情報なし、ブランクを表示
			passiveConditionsText.text = "--";
			passiveRangeText.text = "--";
			skillDescriptionText.text = string.Empty;
		}
	}
}
