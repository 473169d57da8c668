/*
 * Builds one skill slot from a name, a level, a frame whose sprite follows the slot's state, and a
 * child icon made from the active or passive prefab, depending on which part of the skill is set.
 * The frame state is chosen by passing an eFrameType's numeric value as the key to
 * AllUnitSkillSetFrame, so the frame's list must hold the keys "0" to "3". A click reports the
 * skill together with whether SetShowReleaseStatusFrame marked it unreleased. SwithSelectFrame
 * toggles m_isSelect and SetNormalFrameForce clears it, while SetNormalFrame alone leaves it
 * unchanged.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.EventSystems;

namespace Quavibex
{
	public class AllUnitSkillSetIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		private AllUnitSkillSetFrame frame;

		[SerializeField]
		private Text nameText;

		[SerializeField]
		private Text levelText;

		[SerializeField]
		private Text levelLabel;

		[SerializeField]
		private Button button;

		[SerializeField]
		private GameObject skillActiveBase;

		[SerializeField]
		private GameObject skillPassiveBase;

		[SerializeField]
		private GameObject skillActiveIconPrefab;

		[SerializeField]
		private GameObject skillPassiveIconPrefab;

		[SerializeField]
		private GameObject inheritIcon;

		private Skill m_skillInfo;

		/// <summary>
		/// Set only by SetShowReleaseStatusFrame and passed to the click handler as its second
		/// argument.
		/// </summary>
		private bool m_isNoRelease;
		private bool m_isSelect;

		private AllUnitSkillActiveIcon activeIcon;
		private AllUnitSkillPassiveIcon passiveIcon;

		private event System.Action<Skill, bool> m_eventClick;

		private event System.Action<Skill> m_eventMouseOver;

		private event System.Action m_eventMouseOut;

		/// <summary>
		/// Values 0 to 3 become frame keys through ToString, e.g. TypeSelect gives "3".
		/// </summary>
		private enum eFrameType
		{
			TypeNormal,
			TypeEquipments,
			TypeInactive,
			TypeSelect,
		}

		public bool IsSelect {
			get {
				return m_isSelect;
			}
		}

		void Awake()
		{
			this.nameText.text = string.Empty;
			this.levelText.text = string.Empty;
			m_isNoRelease = false;
			m_isSelect = false;

			SetNormalFrame();

			this.button
			.OnClickAsObservable ()
			.Subscribe ((_) =>
		    {
				OnClickButton();
		    });
		}

		public void Setup (Skill skillInfo)
		{
			m_skillInfo = skillInfo;

			// Active takes precedence: a skill with both parts gets only the active icon, and one
			// with neither gets its level text but no name or icon.
			if (m_skillInfo.active != null) {
				this.nameText.text = m_skillInfo.active.activeSkillName;
				// The inherit marker shows for any non-zero inheritanceType.
				inheritIcon.SetActive(skillInfo.inheritanceType != 0);
				var iconObj = Instantiate(skillActiveIconPrefab) as GameObject;
				var activeIcon = iconObj.GetComponent<AllUnitSkillActiveIcon>();
				activeIcon.Setup(m_skillInfo);
				this.activeIcon = activeIcon;
				// SetParent keeps world position by default, so local scale and position are reset
				// afterwards to sit the icon at the base's origin at unit scale.
				iconObj.transform.SetParent(skillActiveBase.transform);
				iconObj.transform.localScale = Vector3.one;
				iconObj.transform.localPosition = Vector3.zero;
			} else if (m_skillInfo.passive != null) {
				this.nameText.text = m_skillInfo.passive.passiveSkillName;
				inheritIcon.SetActive(skillInfo.inheritanceType != 0);
				var iconObj = Instantiate(skillPassiveIconPrefab) as GameObject;
				var passiveIcon = iconObj.GetComponent<AllUnitSkillPassiveIcon>();
				passiveIcon.Setup(m_skillInfo);
				this.passiveIcon = passiveIcon;
				iconObj.transform.SetParent(skillPassiveBase.transform);
				iconObj.transform.localScale = Vector3.one;
				iconObj.transform.localPosition = Vector3.zero;
			}
			this.levelText.text = m_skillInfo.level.ToString();
		}

		public void SetNormalFrame ()
		{
			frame.ChangeTexture(((int)eFrameType.TypeNormal).ToString());
		}

		public void SetNormalFrameForce ()
		{
			m_isSelect = false;
			SetNormalFrame();
		}

		public void SetShowEquipmentsFrame ()
		{
			frame.ChangeTexture(((int)eFrameType.TypeEquipments).ToString());
		}

		/// <summary>
		/// Marks the slot unreleased so later clicks report true, shows the inactive frame and
		/// grays whichever child icon Setup created. Called before Setup, there is no icon to gray.
		/// </summary>
		public void SetShowReleaseStatusFrame (Skill skillInfo)
		{
			this.m_isNoRelease = true;

			frame.ChangeTexture(((int)eFrameType.TypeInactive).ToString());

			if (activeIcon != null) {
				activeIcon.SetGrayScale();
			}

			if (passiveIcon != null) {
				passiveIcon.SetGrayScale();
			}

		}

		/// <summary>
		/// Disables only the Button component, so clicks stop while this component's pointer enter
		/// and exit handlers still dispatch.
		/// </summary>
		public void SetBlank()
		{
			frame.ChangeTexture(((int)eFrameType.TypeInactive).ToString());
			button.enabled = false;
			levelLabel.gameObject.SetActive(false);
		}

		public void SetSelectFrame()
		{
			frame.ChangeTexture(((int)eFrameType.TypeSelect).ToString());
		}

		/// <summary>
		/// The frame is chosen from the flag before it flips, so starting unselected shows the
		/// select frame and leaves m_isSelect true.
		/// </summary>
		public void SwithSelectFrame()
		{
			if(m_isSelect) {
				SetNormalFrame();
			} else {
				SetSelectFrame();
			}

			m_isSelect = !m_isSelect;
		}

		public Skill GetSkillInfo ()
		{
			return m_skillInfo;
		}

		public void SetEventClick (System.Action<Skill, bool> eventClick)
		{
			m_eventClick = eventClick;
		}

		void OnClickButton () 
		{
			if(m_eventClick != null){
				m_eventClick(m_skillInfo, m_isNoRelease);
			}
		}

		public void SetEventMouseOver (System.Action<Skill> eventMouseOver)
		{
			m_eventMouseOver = eventMouseOver;
		}

		public void SetEventMouseOut (System.Action eventMouseOut)
		{
			m_eventMouseOut = eventMouseOut;
		}

		public void OnPointerEnter (PointerEventData eventData)
		{
			if (m_eventMouseOver != null) {
				m_eventMouseOver (m_skillInfo);
			}
		}

        public void OnPointerExit(PointerEventData eventData)
		{
			if (m_eventMouseOut != null) {
				m_eventMouseOut ();
			}
		}
	}
}
