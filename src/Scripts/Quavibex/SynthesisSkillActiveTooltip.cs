/*
 * A tooltip for an active skill. Awake blanks the texts and caches four master tables (condition,
 * range, attack type, distance). Setup looks up the skill's types in those tables and writes their
 * names and the description. It then either shows the unlock requirement with the taller frame or
 * hides it and uses the normal frame. SetActive and SwitchVisible keep m_isActive in step with the
 * GameObject's visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Quavibex
{
	public class SynthesisSkillActiveTooltip : MonoBehaviour
	{
		[SerializeField] private Text activeRangeText = null;
		[SerializeField] private Text activeDistanceAttackTypeText = null;
		[SerializeField] private Text activeConditionText = null;
		[SerializeField] private Text skillDescriptionText = null;
		[SerializeField] private Image frame = null;
		/// <summary>
		/// Frame heights for the released and unlock-pending layouts; the width is always 555.
		/// </summary>
		[SerializeField] private float normalHeight;
		[SerializeField] private float releaseHeight;
		[SerializeField] private Text releaseText = null;

		private List<Models.ActiveSkillsRange> m_activeSkillRangeList = null;
		private List<Models.ActiveSkillCondition> m_activeSkillConditionList = null;
		private List<Models.ActiveSkillAttackType> m_activeSkillAttackTypeList = null;
		private List<Models.ActiveSkillDistance> m_activeSkillDistanceList = null;
		/// <summary>
		/// Mirrors whether the tooltip is shown. SwitchVisible toggles based on this flag, not on
		/// the GameObject's own state.
		/// </summary>
		private bool m_isActive = false;

		void Awake()
		{
			// 初期状態ではブランクを表示
			activeConditionText.text = "--";
			activeRangeText.text = "--";
			activeDistanceAttackTypeText.text = "--";
			skillDescriptionText.text = string.Empty;
			releaseText.text = string.Empty;

			// マスターから、状態ごとの文字を用意
			m_activeSkillConditionList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillCondition>().rows;
			m_activeSkillRangeList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillsRange>().rows;
			m_activeSkillAttackTypeList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillAttackType>().rows;
			m_activeSkillDistanceList = SingletonComponent<MasterService>.Instance.Get<Queries.ActiveSkillDistance>().rows;
			
			// アクティブを初期化
			m_isActive = false;
		}

		public void SetActive(bool isActive)
		{
			m_isActive = isActive;
			this.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// A toggle: when hidden, it shows the tooltip and fills it from skillInfo; when shown, it
		/// hides it and ignores skillInfo.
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
		/// A null skillInfo leaves the blanks and does not change releaseText or the frame.
		/// Otherwise, each of the skill's four active types needs a matching master row, because
		/// List.Find returns null when nothing matches.
		/// </summary>
		public void Setup(Models.Skill skillInfo)
		{
			SetBlank();

			// 表示するスキル情報が正しく存在していれば描画
			if (skillInfo != null)
			{
				// マスターから状態ごとの文字を取得
				Models.ActiveSkillCondition condition = m_activeSkillConditionList.Find(j => j.activeSkillConditionType == skillInfo.active.activeSkillConditionType);
				Models.ActiveSkillsRange range = m_activeSkillRangeList.Find(j => j.activeSkillRangeType == skillInfo.active.rangeType);
				Models.ActiveSkillAttackType attack = m_activeSkillAttackTypeList.Find(j => j.activeSkillAttackType == skillInfo.active.attackType);
				Models.ActiveSkillDistance distance = m_activeSkillDistanceList.Find(j => j.activeSkillDistanceType == skillInfo.active.distanceType);

				// マスターから取得した文字を表示
				activeConditionText.text = condition.activeSkillConditionName;
				activeRangeText.text = range.activeSkillRangeName;
				// Distance name and attack name are joined by one space.
				activeDistanceAttackTypeText.text = distance.activeSkillDistanceName + " " + attack.activeSkillAttackName;
				skillDescriptionText.text = skillInfo.active.activeSkillDescription;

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
		/// Builds the requirement text. It starts with the level, adds the trust part only when
		/// above zero, then either the combined holy-and-dark part or one part chosen by
		/// releaseJobType, then the closing part. For example, level 40, trust 0 and Holy give
		/// "Lv.40+陽転身で解放".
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
		/// Resets only the three info texts and the description; releaseText and the frame are left
		/// for Setup.
		/// </summary>
		private void SetBlank()
		{
			// 表示するスキル情報なし、ブランクを表示
			activeConditionText.text = "--";
			activeRangeText.text = "--";
			activeDistanceAttackTypeText.text = "--";
			skillDescriptionText.text = string.Empty;
		}
	}
}
