/*
 * Builds the paged list of skill icons for a class-up screen and shows a skill tooltip while an
 * icon is held down. SetUp filters the incoming skills by release level and release job type
 * against the chosen card-up type. It then instantiates one icon per kept skill and one per skill
 * to be removed, wiring each icon's press and release to the tooltip handlers. Pressing an icon
 * chooses the active or passive tooltip by whether the skill has an active part, places it beside
 * the icon and hides the other. Releasing hides both tooltips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quavibex.Models;

namespace Quavibex {
	public class ClassUpCharSkill : MonoBehaviour {


		/*
		 * スキル説明
		 */
		[SerializeField]
		private ClassUpSkillSetIcon setIconPrefab;
		[SerializeField]
		private ScrollPager scrollPager;

		/*
		 * スキルのツールチップ
		 */
		[SerializeField]
		private SynthesisSkillActiveTooltip tooltipActiveSkill;
		[SerializeField]
		private SynthesisSkillPassiveTooltip tooltipPassiveSkill;

		/// <summary>
		/// cardUpType values (CardUp*) are compared against releaseJobType values
		/// (ReleaseJobType*). Skills with release job type None or Base pass for either card-up
		/// type.
		/// </summary>
		public static class Constants {
			//カードアップのタイプ
			public const int CardUpRaw = 0;
			public const int CardUpChaos = 1;
			//ランク
			public const Int64 ReleaseJobTypeNone = 0;
			public const Int64 ReleaseJobTypeBase = 1;
			public const Int64 ReleaseJobTypeRaw = 2;
			public const Int64 ReleaseJobTypeChaos = 3;
		}

		public void SetUp(List<Skill> skillList, List<Skill> deleteSkillList, int cardUpType) {
			var iconCount = 0;

			if (skillList != null) {

				foreach (var skill in skillList) {  //解放レベル50未満のスキルは弾く
					// Skills with releaseLevel below 50 never get an icon. Example: a skill with
					// releaseLevel 60, releaseJobType 3 (Chaos) and cardUpType 0 (Raw) passes this
					// check but is skipped below.
					if (skill.releaseLevel >= 50) {
						if (skill.releaseJobType != ClassUpCharSkill.Constants.ReleaseJobTypeNone && skill.releaseJobType != ClassUpCharSkill.Constants.ReleaseJobTypeBase) {
							// With CardUpRaw, only Raw skills pass, so a job type outside 0 to 3
							// is also dropped. With CardUpChaos, only Chaos skills pass. Any other
							// cardUpType value keeps every skill past this block.
							if (cardUpType == ClassUpCharSkill.Constants.CardUpRaw) {
								if (skill.releaseJobType != ClassUpCharSkill.Constants.ReleaseJobTypeRaw) {
									continue;
								}
							} else if (cardUpType == ClassUpCharSkill.Constants.CardUpChaos) {
								if (skill.releaseJobType != ClassUpCharSkill.Constants.ReleaseJobTypeChaos) {
									continue;
								}
							}
						}

						ClassUpSkillSetIcon skillSetIcon = Instantiate(setIconPrefab);
						scrollPager.SetChild(skillSetIcon.gameObject);

						skillSetIcon.Setup(skill);

						skillSetIcon.onPointDown = SetTooltipSkill;
						skillSetIcon.onPointUp = HideToolTipSkill;
						iconCount = iconCount + 1;
					}
				}
			}
			//消えるスキル
			if (deleteSkillList != null) {
				// Skills being removed bypass the level and job-type filters and are marked with
				// the delete frame.
				foreach (Skill skill in deleteSkillList) {
					ClassUpSkillSetIcon skillSetIcon = Instantiate(setIconPrefab);
					scrollPager.SetChild(skillSetIcon.gameObject);

					skillSetIcon.Setup(skill);
					skillSetIcon.ShowDeleteFrame();

					skillSetIcon.onPointDown = SetTooltipSkill;
					skillSetIcon.onPointUp = HideToolTipSkill;
					iconCount = iconCount + 1;
				}
			}

			// Both tooltips start hidden, so none stays visible from an earlier call before any
			// icon is pressed.
			HideToolTipSkill();
		}



		private void HideToolTipSkill() {
			tooltipActiveSkill.SetActive(false);
			tooltipPassiveSkill.SetActive(false);
		}

		private void SetTooltipSkill(Skill skillInfo, Transform targetIconTransform) {
			// A skill with no active part is shown in the passive tooltip.
			var isActive = skillInfo.active != null;

			//スキルツールチップの位置設定
			SetTooltipPosition(targetIconTransform, isActive);

			//アクティブスキルなら
			if (isActive) {
				tooltipActiveSkill.SetActive(true);
				tooltipActiveSkill.Setup(skillInfo);

				tooltipPassiveSkill.SetActive(false);
			} else {
				tooltipPassiveSkill.SetActive(true);
				tooltipPassiveSkill.Setup(skillInfo);

				tooltipActiveSkill.SetActive(false);
			}
		}
		private void SetTooltipPosition(Transform transform, bool isActive) {
			if (isActive == true) {
				// Only the tooltip about to be shown is moved. It is offset by 46.5 on x and 92.5
				// on y from the pressed icon, in world space, keeping the icon's z.
				tooltipActiveSkill.transform.position = new Vector3((transform.position.x + 46.5f), (transform.position.y + 92.5f), transform.position.z);
			} else {
				tooltipPassiveSkill.transform.position = new Vector3((transform.position.x + 46.5f), (transform.position.y + 92.5f), transform.position.z);
			}
		}

	}
}
