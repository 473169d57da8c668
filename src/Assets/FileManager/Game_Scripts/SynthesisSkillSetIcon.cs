/*
 * Shows one selectable skill in the synthesis view. Setup adds a SynthesisSkillIcon and fills the
 * name and level. Selection is tracked in m_isSelect and shown by frame textures keyed by
 * eFrameType values as strings. A click callback set through SetEventClick receives the skill from
 * OnClickButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Quavibex.Models;

namespace Quavibex
{
    public class SynthesisSkillSetIcon : MonoBehaviour
    {
        /// <summary>
        /// Values are turned into texture keys: TypeNormal is "0" and TypeSelect is "1".
        /// </summary>
        private enum eFrameType
        {
            TypeNormal = 0,
            TypeSelect,
        }

        [SerializeField]
        private SynthesisSkillSetFrame frame;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private GameObject iconBase;
        [SerializeField]
        private GameObject iconPrefab;

        // クリック時、ホバー時にイベントを行うためのオブジェクト
        [SerializeField]
        private SynthesisSkillMouseOverArea mouseOverArea;

        private event Action<Skill> m_eventClick;
        private event Action<Skill> m_eventMouseOver;
        private event Action<SynthesisSkillSetIcon> m_eventMouseOut;

        private Skill m_skillInfo;
        private bool m_isSelect;
        private SynthesisSkillIcon m_icon;

        /// <summary>
        /// Exposes the click and hover area so callers can wire it.
        /// </summary>
        public SynthesisSkillMouseOverArea MouseOverArea
        {
            get { return mouseOverArea; }
        }

        public bool IsSelect
        {
            get { return m_isSelect; }
        }

        private void Awake()
        {
            nameText.text = string.Empty;
            levelText.text = string.Empty;
        }

        /// <summary>
        /// Active data names the skill before passive; with neither, the name stays empty from
        /// Awake.
        /// </summary>
        public void Setup(Skill skillInfo)
        {
            m_skillInfo = skillInfo;
            levelText.text = m_skillInfo.level.ToString();

            GameObject obj = Instantiate(iconPrefab);
            var icon = obj.GetComponent<SynthesisSkillIcon>();
            icon.Setup(m_skillInfo);
            if (m_skillInfo.active != null)
            {
                nameText.text = m_skillInfo.active.activeSkillName;
            }
            else if (m_skillInfo.passive != null)
            {
                nameText.text = m_skillInfo.passive.passiveSkillName;
            }

            obj.transform.SetParent(iconBase.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            // Kept so SetShowReleaseStatusFrame can gray it later.
            m_icon = icon;
        }

        public Skill GetSkillInfo()
        {
            return m_skillInfo;
        }

        /// <summary>
        /// Grays only the icon, using m_icon. It does nothing before Setup, and the text colors are
        /// unchanged.
        /// </summary>
        public void SetShowReleaseStatusFrame(Skill skillInfo)
        {
            if (m_icon != null)
            {
                m_icon.SetGrayScale();
            }
        }

        /// <summary>
        /// Chooses the frame from the old state, then flips it: an unselected icon gets the select
        /// frame and IsSelect becomes true.
        /// </summary>
        public void SwithSelectFrame()
        {
            if (m_isSelect)
            {
                SetNormalFrame();
            }
            else
            {
                SetSelectFrame();
            }
            m_isSelect = !m_isSelect;
        }

        /// <summary>
        /// Changes the texture only; m_isSelect is unchanged, so IsSelect can differ from what is
        /// shown.
        /// </summary>
        public void SetNormalFrame()
        {
            frame.ChangeTexture(((int)eFrameType.TypeNormal).ToString());
        }

        /// <summary>
        /// Clears the flag and the frame together, so a later toggle selects again.
        /// </summary>
        public void SetNormalFrameForce()
        {
            m_isSelect = false;
            SetNormalFrame();
        }

        public void SetSelectFrame()
        {
            frame.ChangeTexture(((int)eFrameType.TypeSelect).ToString());
        }

        public void SetEventClick(Action<Skill> eventClick)
        {
            m_eventClick = eventClick;
        }

        /// <summary>
        /// Passes this entry's skill to the click callback when one is set.
        /// </summary>
        private void OnClickButton()
        {
            if (m_eventClick != null)
            {
                m_eventClick(m_skillInfo);
            }
        }
    }
}
