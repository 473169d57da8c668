/*
 * Result screen that lists the drawn card's inheritable skills as icons with hover tooltips and
 * can return to the pick screen with the same two cards. SetSkillIcon keeps only skills with
 * inheritanceType 1 and tags each icon 0 for an active skill or 1 for a passive one. Hovering
 * shows the matching battle or support tooltip, and leaving hides both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Quavibex.Models;

namespace Quavibex
{
	///<summary>
	/// 激添ガチャ結果View
	///</summary>
	public class GachaResultGeneration2View : GachaResultBaseView
	{
		/// <summary>
		/// 定数
		/// </summary>
		static class Constants
		{
			public const float DefoToolThipX = 92.0f; // デフォ表示
			public const float DefoToolThipY = 7f;
			public const float IconSizeX = 45f;
		}

		[SerializeField] private GachaSkillIcon skillIconPrefab;
		public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
		{
			// The context must be read before Initialize, which runs next and is waited on.
			context = viewLoadEvent.GetContext<GachaResultBaseView.Context>();

			yield return this.Initialize();
		}

		[SerializeField] private GachaTooltipSkillBattle tooltippSkillBattle;
		[SerializeField] private GachaTooltipSkillSupport tooltipSkillSupport;

		/// <summary>
		/// スキルのアイコン
		/// </summary>
		public override void SetSkillIcon()
		{
			// A null skill list yields no icons.
			if (context.drawCard.skillList != null)
			{
				foreach(var skillInfo in context.drawCard.skillList)
				{
					// 継承スキルのみ対象
					if (skillInfo.inheritanceType == 1)
					{
						GachaSkillIcon icon = Instantiate (skillIconPrefab);
						icon.Setup(skillInfo);
						icon.SetOnMouseEvent (OnSkillMouseEvent);
						icon.SetOffMouseEvent (OffSkillMouseEvent);

						m_skillIconList.Add(icon);

						// 攻撃
						if (skillInfo.active != null)
						{
							// active is tested first, so a skill with both set is tagged 0; one
							// with neither gets no index.
							icon.SetupIndex(0);
						}
						// 支援
						else if (skillInfo.passive != null)
						{
							icon.SetupIndex(1);
						}
					}
				}
			}
		}

		public override void OnClickRetryButton ()
		{
			// This local shadows the field, so the carried cards are read through this.context.
			var context = new GachaSelectGeneration2View.Context();
			context.selectCard1 = this.context.selectCard1;
			context.selectCard2 = this.context.selectCard2;
			SingletonComponent<ViewService>.Instance.ChangeView((ViewContext)context, null);
		}

		private void OnSkillMouseEvent(GachaSkillIcon icon)
		{
			// 攻撃
			if (icon.GetSkillInfo().active != null)
			{
				tooltippSkillBattle.gameObject.SetActive (true);
				tooltippSkillBattle.Setup (icon.GetSkillInfo ());
				return;
			}
			// 支援
			if (icon.GetSkillInfo().passive != null)
			{
				tooltipSkillSupport.gameObject.SetActive (true);
				tooltipSkillSupport.Setup (icon.GetSkillInfo ());
				return;
			}
		}

		private void OffSkillMouseEvent()
		{
			tooltippSkillBattle.gameObject.SetActive (false);
			tooltipSkillSupport.gameObject.SetActive (false);
		}
	}
}
