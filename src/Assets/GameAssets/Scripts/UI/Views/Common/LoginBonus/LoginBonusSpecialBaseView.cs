/*
 * Builds a special login-bonus screen for subclasses. Initialized lays out one icon per bonus
 * across four grids, picks today's bonus, and shows its character, name and first message. The
 * character slides in while two chained callbacks fade it in step by step, and the talk frame
 * appears near the end of the fade. After setup, the next button runs a three-click sequence:
 * stamp today's icon, show the second message and highlight the following icon, then fire the
 * close callback and remove the view. m_specialBonusList and lineIconCount must be set before
 * Initialized runs, and context before the third click.
 */
using System.Collections;
using System.Collections.Generic;
using static Quavibex.Models.LoginBonus;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public abstract class LoginBonusSpecialBaseView : ViewBase
	{
		private static class Constants
		{
			public const int MaxShowIcon = 15;
			public const int FlashFrameRate = 30;
		}

		public class EventViewContext : ViewContext
		{
			public System.Action onCloseEvent;
			public List<SpecialBonus> specialBonusList;
		}

		public delegate void OnCloseEvent();

		[SerializeField]
		protected GameObject bonusIconGrid1;

		[SerializeField]
		protected GameObject bonusIconGrid2;

		[SerializeField]
		protected GameObject bonusIconGrid3;

		[SerializeField]
		protected GameObject bonusIconGrid4;

		[SerializeField]
		protected LoginBonusSpecialGetIcon bonusIconPrefab;

		[SerializeField]
		protected LoginBonusSpecialTodayGetIcon getIcon;

		[SerializeField]
		protected Text talkText;

		[SerializeField]
		protected Text nameText;

		[SerializeField]
		protected Button nextButton;

		[SerializeField]
		protected UICharacter uiCharacter;

		[SerializeField]
		protected GameObject talkFrame;

		[SerializeField]
		protected UILWFPlayer talkLwf;

		/// <summary>
		/// Index of today's bonus: the last entry whose state is 1, or 0 when no entry has state 1.
		/// </summary>
		protected List<SpecialBonus> m_specialBonusList;

		protected List<LoginBonusSpecialGetIcon> m_iconList;

		protected int m_noGetDex;

		/// <summary>
		/// Counts next-button presses; only the values 1, 2 and 3 do anything.
		/// </summary>
		protected int m_nextClickCount;

		/// <summary>
		/// Fade step counter; the character's alpha is this value divided by 12.
		/// </summary>
		protected int mainCharClearCount;

		protected LoginBonusSpecialBaseView.EventViewContext context;

		/// <summary>
		/// Number of icons in each of the first three grids; any icons beyond three rows all go to
		/// the fourth grid.
		/// </summary>
		protected int lineIconCount;

		/// <summary>
		/// The button is subscribed only after CreateBonusInfo has finished, so presses made while
		/// the character is still loading are ignored.
		/// </summary>
		protected IEnumerator Initialized()
		{
			mainCharClearCount = 0;
			m_nextClickCount = 0;
			talkLwf.Load(null);
			yield return CreateBonusInfo();
			nextButton.OnClickAsObservable().Subscribe((UniRx.Unit _) => {
				OnClickNextButton();
			});
		}

		/// <summary>
		/// Creates the icons in list order and records today's index, then sets up the character
		/// and starts its slide and fade.
		/// </summary>
		private IEnumerator CreateBonusInfo()
		{
			m_noGetDex = 0;
			m_iconList = new List<LoginBonusSpecialGetIcon>();
			int i = 0;
			while (i < m_specialBonusList.Count)
			{
				LoginBonusSpecialGetIcon icon = UnityEngine.Object.Instantiate(bonusIconPrefab);
				// With lineIconCount 5, indexes 0–4 go to grid 1, 5–9 to grid 2, 10–14 to grid 3,
				// and 15 or more to grid 4.
				if (i < lineIconCount)
				{
					icon.transform.SetParent(bonusIconGrid1.transform, false);
				}
				else if (i < lineIconCount * 2)
				{
					icon.transform.SetParent(bonusIconGrid2.transform, false);
				}
				else if (i < lineIconCount * 3)
				{
					icon.transform.SetParent(bonusIconGrid3.transform, false);
				}
				else
				{
					icon.transform.SetParent(bonusIconGrid4.transform, false);
				}
				icon.SetupInfo(m_specialBonusList[i]);
				m_iconList.Add(icon);
				// State 1 marks today's bonus, and state 2 marks one already received, which gets
				// the done overlay.
				if (m_specialBonusList[i].state == 1)
				{
					m_noGetDex = i;
				}
				else if (m_specialBonusList[i].state == 2)
				{
					icon.ShowDoneIcon();
				}
				i++;
			}
			// The list must hold at least one entry, because index m_noGetDex is read here even
			// when no entry has state 1.
			getIcon.SetupInfo(m_specialBonusList[m_noGetDex]);
			nameText.text = m_specialBonusList[m_noGetDex].characterName;
			talkText.text = m_specialBonusList[m_noGetDex].message1;
			uiCharacter.ShowCharacter(m_specialBonusList[m_noGetDex].imageId);
			// The emotion pattern is applied only once the character has finished loading.
			while (!uiCharacter.CheckLoad())
			{
				yield return null;
			}
			uiCharacter.ChangePattern(m_specialBonusList[m_noGetDex].emotionId1);
			// The slide to x 323 takes 19/30 s with cubic ease-out, and the zero-length null tween
			// starts the fade at the same moment.
			Uween.Cubic.EaseOutCubic<Uween.TweenX>(Uween.TweenX.Add(uiCharacter.gameObject, 19f / 30f, 323f));
			Uween.FluentSyntax.Then(Uween.TweenNull.Add(base.gameObject, 0f), MainCharSetClear1);
			yield break;
		}

		/// <summary>
		/// Waits 1/30 s and then runs one fade step.
		/// </summary>
		private void MainCharSetClear1()
		{
			Uween.FluentSyntax.Then(Uween.TweenNull.Add(base.gameObject, 1f / 30f), MainCharSetClear2);
		}

		/// <summary>
		/// Each step adds 1/12 to the alpha. The talk frame is shown at step 10.
		/// </summary>
		private void MainCharSetClear2()
		{
			mainCharClearCount++;
			Color color = new Color(1f, 1f, 1f, 1f / 12f * (float)mainCharClearCount);
			uiCharacter.Tint = color;
			// Step 12 schedules one more step, so the loop stops after step 13, which sets an
			// alpha of 13/12.
			if (mainCharClearCount <= 12)
			{
				Uween.FluentSyntax.Then(Uween.TweenNull.Add(base.gameObject, 0f), MainCharSetClear1);
			}
			if (mainCharClearCount == 10)
			{
				talkFrame.SetActive(true);
			}
		}

		private void OnClickNextButton()
		{
			m_nextClickCount++;
			if (m_nextClickCount == 1)
			{
				m_iconList[m_noGetDex].PlayStampAnime();
			}
			else if (m_nextClickCount == 2)
			{
				talkText.text = m_specialBonusList[m_noGetDex].message2;
				uiCharacter.ChangePattern(m_specialBonusList[m_noGetDex].emotionId2);
				// The highlight is skipped when today's bonus is the last entry.
				if (m_noGetDex + 1 < m_specialBonusList.Count)
				{
					m_iconList[m_noGetDex + 1].PlayEffectAnime();
				}
			}
			else if (m_nextClickCount == 3)
			{
				// The close callback runs before the view removes itself.
				if (context.onCloseEvent != null)
				{
					context.onCloseEvent();
				}
				RemoveSelf();
			}
		}
	}
}
