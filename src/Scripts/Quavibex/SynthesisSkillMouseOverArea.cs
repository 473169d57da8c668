/*
 * Passes pointer enter and exit on this area to callbacks set by its owner. Enter sends the stored
 * skill and exit sends the stored icon, and each is skipped while its callback is unset. Each
 * setter replaces the event's value, so only the latest handler is kept.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace Quavibex
{
	// スキルアイコンやフレームなどのマウスカーソル追従範囲全般
	public class SynthesisSkillMouseOverArea : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		// 相手にOnPointEnter,OnPointExitを通知するイベント
		private event Action<Models.Skill> m_eventMouseOver = null;
		/// <summary>
		/// Receives the icon rather than the skill, so the owner can tell which icon the pointer
		/// left.
		/// </summary>
		private event Action<SynthesisSkillSetIcon> m_eventMouseOut = null;

		private Models.Skill m_skillInfo = null;
		private SynthesisSkillSetIcon m_icon = null;
	
		// スキル情報とアイコン情報を所持し渡せるようにする
		public void SetSkillInfo(Models.Skill skill, SynthesisSkillSetIcon icon)
		{
			m_skillInfo = skill;
			m_icon = icon;
		}

		// 親から, カーソルが乗ったときの挙動を渡す
		public void SetEventMouseOver(Action<Models.Skill> eventOnPointEnter)
		{
			m_eventMouseOver = eventOnPointEnter;
		}

		// 親から, カーソルが外れたときの挙動を渡す
		public void SetEventMouseOut(Action<SynthesisSkillSetIcon> eventOnPointExit)
		{
			m_eventMouseOut = eventOnPointExit;
		}

		// カーソルが乗った
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (m_eventMouseOver != null)
			{
				// こっちのスキル情報を渡して処理してもらう
				m_eventMouseOver(m_skillInfo);
			}
		}

		// カーソルが外れた
		public void OnPointerExit(PointerEventData eventData)
		{
			if (m_eventMouseOut != null)
			{
				m_eventMouseOut(m_icon);
			}
		}
	}
}
