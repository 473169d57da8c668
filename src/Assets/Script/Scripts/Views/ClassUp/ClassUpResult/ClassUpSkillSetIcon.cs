/*
 * Shows one skill with its name, level and unlock requirement, and puts a freshly instantiated
 * ClassUpSkillIcon under either the active or the passive icon base, hiding the other base. Awake
 * blanks the name and level texts and hides the delete frame, so Setup has to run after Awake or
 * its texts are wiped. Pointer input goes to two callbacks. When IsSP() is true, press and release
 * fire them; otherwise hover enter and exit do, so only one pair reacts in a given configuration.
 */
using System;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
	public class ClassUpSkillSetIcon : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] private Text nameText;
		[SerializeField] private Text levelText;
		[SerializeField] private Text releaseText;

		[SerializeField] private GameObject deleteFrame;
		[SerializeField] private GameObject iconActiveBase;
		[SerializeField] private GameObject iconPassiveBase;

		[SerializeField] private GameObject iconPrefab;

		private Skill m_skillInfo;

		public Action onPointUp;
		/// <summary>
		/// Receives the skill stored by Setup and this icon's transform; onPointUp takes no
		/// arguments and fires on release or exit.
		/// </summary>
		public Action<Skill, Transform> onPointDown;

		private void Awake()
		{
			nameText.text = String.Empty;
			levelText.text = String.Empty;
			deleteFrame.SetActive(false);
		}

		public void Setup(Skill skillInfo)
		{
			m_skillInfo = skillInfo;

			GameObject iconObj = Instantiate(iconPrefab);
			ClassUpSkillIcon skillIcon = iconObj.GetComponent<ClassUpSkillIcon>();
			skillIcon.Setup(m_skillInfo);

			// An active skill takes precedence over a passive one when both are set.
			if (m_skillInfo.active != null)
			{
				nameText.text = m_skillInfo.active.activeSkillName;
				iconObj.transform.SetParent(iconActiveBase.transform, false);
				iconPassiveBase.SetActive(false);
			}
			else if (m_skillInfo.passive != null)
			{
				nameText.text = m_skillInfo.passive.passiveSkillName;
				iconObj.transform.SetParent(iconPassiveBase.transform, false);
				iconActiveBase.SetActive(false);
			}
			levelText.text = m_skillInfo.level.ToString();

			if (m_skillInfo.releaseStatus == 0)//開放中
			{
				levelText.text = m_skillInfo.level.ToString();
				releaseText.text = "Lv." + m_skillInfo.releaseLevel;

				// For example, releaseLevel 10 and releaseTrustLevel 3 give "Lv.10/親愛度3", while a
				// trust level of 0 leaves just "Lv.10".
				if (0 < skillInfo.releaseTrustLevel)  //上限が親愛度依存なら、親愛度テキストを追加
				{
					releaseText.text += "/親愛度" + m_skillInfo.releaseTrustLevel;
				}
			}
			else //以降は開放条件満たしていないので空文字で初期化
			{
				releaseText.text = string.Empty;
			}
		}

		public void ShowDeleteFrame()
		{
			deleteFrame.SetActive(true);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (!ConfigService.Instance.General.IsSP()) return;

			if (onPointDown != null) onPointDown(m_skillInfo, gameObject.transform);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (!ConfigService.Instance.General.IsSP()) return;

			if (onPointUp != null) onPointUp();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (ConfigService.Instance.General.IsSP()) return;
			
			if(onPointDown != null) onPointDown(m_skillInfo, gameObject.transform);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (ConfigService.Instance.General.IsSP()) return;

			if (onPointUp != null) onPointUp();
		}
	}
}
