/*
 * Shows the result of a synthesis on one card: its name, level, experience and stats, with each
 * positive gain in brackets, plus its job icon and its skills as icons in a pager. OnViewDidLoad
 * copies the context into fields. Initialized then wires the buttons, loads and hides the three
 * LWF effects, builds the skill icon lists and fills the parameters, which starts the experience
 * gauge. The effects run as a chain. Gauge passes trigger the level-up effect, which after 2
 * seconds leads to the skill level-up effect and after 2 more to the skill release effect; any
 * step whose icon list is empty is skipped. The two icon lists are built by CreateSkillBarList and
 * then read by every effect step and by RefleshParticle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Uween;
using UniRx;

namespace Quavibex
{
	public class SynthesisResultView : ViewBase
	{
		private static class Constants
		{
			/// <summary>
			/// Wraps a gain in brackets after an up arrow; for example, a gain of 3 is shown as
			/// "(↑3)".
			/// </summary>
			public const string DiffTextFormat = "(↑{0})";
			public const int PeculiarIconNum = 8;
			public const int InheritIconNum = 2;
		}

		/// <summary>
		/// Input handed over when the view opens. synthesize supplies the card shown and its diff,
		/// baseCard supplies where the experience gauge starts, and closeWindow runs when the close
		/// button is pressed.
		/// </summary>
		public class Context : ViewContext
		{
			public Models.Synthesize synthesize = null;
			public Models.Card baseCard = null;
			public OnCloseWindow closeWindow = null;
		}
		
		[SerializeField] private Text nameText = null;
		[SerializeField] private Text levelText = null;
		[SerializeField] private Text diffLevelText = null;
		[SerializeField] private Text expText = null;

		[SerializeField] private Text hpText = null;
		[SerializeField] private Text strText = null;
        [SerializeField] private Text inteText = null;
        [SerializeField] private Text vitText = null;
        [SerializeField] private Text pieText = null;
        [SerializeField] private Text agiText = null;
		[SerializeField] private Text lukText = null;


		/// <summary>
		/// These are cleared in SetCharParameter and filled only for stats whose diff is above
		/// zero.
		/// </summary>
		[SerializeField] private Text diffHpText = null;
		[SerializeField] private Text diffStrText = null;
		[SerializeField] private Text diffInteText = null;
		[SerializeField] private Text diffVitText = null;
		[SerializeField] private Text diffPieText = null;
		[SerializeField] private Text diffAgiText = null;
		[SerializeField] private Text diffLukText = null;

		[SerializeField] private Button closeButton = null;
		[SerializeField] private UICharacter uiCharacter = null;

		[SerializeField] private SynthesisExpAnime expGauge = null;

		[SerializeField] private GameObject jobIconBase = null;
		[SerializeField] private JobSeniorHolyIcon jobSeniorHolyIconPrefab = null;
		[SerializeField] private JobSeniorDarkIcon jobSeniorDarkIconPrefab = null;
		[SerializeField] private JobBasisIcon jobBasisIconPrefab = null;
		
		[SerializeField] private SynthesisResultSkillSetIcon setSkillIconPrefab = null;
		[SerializeField] private ScrollPager scrollPager = null;

		[SerializeField] private UILWFPlayer levelUpLwf = null;
		[SerializeField] private UILWFPlayer levelUpSkillLwf = null;
		[SerializeField] private UILWFPlayer releaseSkillLwf = null;

		[SerializeField] private GameObject particleChar = null;
		[SerializeField] private GameObject particlePeculiar1 = null;
		[SerializeField] private GameObject particlePeculiar2 = null;

		[SerializeField] private Button leftButton = null;
		[SerializeField] private Button rightButton = null;

		private Models.Synthesize m_synthesize = null;
		private Models.Card m_baseCard = null;
		/// <summary>
		/// Set on the first gauge pass, so the level-up effect starts once even when several levels
		/// were gained.
		/// </summary>
		private bool m_playLevelUpFlg = false;
		/// <summary>
		/// Icons whose diff entry has a level above zero; a skill can be in this list and in
		/// m_releaseSkillList at once.
		/// </summary>
		private List<SynthesisResultSkillSetIcon> m_levelUpSkillList = null;
		private List<SynthesisResultSkillSetIcon> m_releaseSkillList = null;
		
		private OnCloseWindow m_onCloseWindow = null;

		/// <summary>
		/// Gauge passes still to play, seeded from diff.level and counted down in OnExpGuageInfo.
		/// </summary>
		private int m_levelUpCount = 0;

		public delegate void OnCloseWindow();

		/// <summary>
		/// Expects the load event's context to be a Context; with any other type the `as` cast
		/// yields null and reading its fields throws.
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			m_synthesize = (viewLoadEvent.Context as Context).synthesize;
			m_baseCard = (viewLoadEvent.Context as Context).baseCard;
			m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;

			Initialized();
			yield break;
		}

		/// <summary>
		/// CreateSkillBarList must run before SetCharParameter, because SetCharParameter reads both
		/// icon lists when no level was gained.
		/// </summary>
		private void Initialized()
		{
			m_levelUpCount = 0;
			m_playLevelUpFlg = false;

			closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloselButton());

			leftButton.OnClickAsObservable().Subscribe(_ => OnClickLeftButton());
			rightButton.OnClickAsObservable().Subscribe(_ => OnClickRightButton());

			// Each movie is stopped by its load callback and hidden here, so nothing shows until
			// the effect chain calls Play.
			levelUpLwf.Load(OnLoadLevelUpLwf);
			levelUpLwf.gameObject.SetActive(false);

			levelUpSkillLwf.Load(OnLoadLevelUpSkillLwf);
			levelUpSkillLwf.gameObject.SetActive(false);

			releaseSkillLwf.Load(OnreleaseSkillLwf);
			releaseSkillLwf.gameObject.SetActive(false);

			CreateSkillBarList();
			SetCharParameter();
		}

		private void OnLoadLevelUpLwf(LWF.Movie movieObj)
		{
			levelUpLwf.Stop();
		}

		private void OnLoadLevelUpSkillLwf(LWF.Movie movieObj)
		{
			levelUpSkillLwf.Stop();
		}

		private void OnreleaseSkillLwf(LWF.Movie movieObj)
		{
			releaseSkillLwf.Stop();
		}

		private void SetCharParameter()
		{
			uiCharacter.ShowCharacter((int)m_synthesize.card.cardId);

			SetJobIcon();
			
			// On a level gain, the gauge fills from the base card's progress in its level up to
			// full (1f). For example, exp 150, startExp 100 and nextExp 300 give 50 of 200.
			// OnExpGuageInfo then plays the remaining passes.
			if (0 < m_synthesize.diff.level)
			{
				m_levelUpCount = (int)m_synthesize.diff.level;
				expGauge.Play(m_baseCard.exp - m_baseCard.startExp, m_baseCard.nextExp - m_baseCard.startExp, 1f, OnExpGuageInfo);
			}
			else
			{
				// Fraction of the new level already reached: exp 250, startExp 100 and nextExp 300
				// give 150/200 = 0.75. This is float division, so equal startExp and nextExp give
				// NaN or infinity rather than an exception.
				var value = ((float)m_synthesize.card.exp - (float)m_synthesize.card.startExp) / ((float)m_synthesize.card.nextExp - (float)m_synthesize.card.startExp);
				expGauge.Play(m_baseCard.exp - m_baseCard.startExp, m_baseCard.nextExp - m_baseCard.startExp, value, OnExpGuageInfo);

				// With no level gain, the skill effects start at once. The release effect is
				// started here only when no skill levelled up; otherwise PlaySkillLevelUp
				// schedules it.
				if (0 < m_levelUpSkillList.Count)
				{
					PlaySkillLevelUp();
				}
				else if (0 < m_releaseSkillList.Count)
				{
					PlaySkillRelease();
				}
			}

			// Cleared first so that stats with no positive gain show nothing.
			diffLevelText.text = string.Empty;
			diffHpText.text = string.Empty;
			diffStrText.text = string.Empty;
			diffInteText.text = string.Empty;
			diffVitText.text = string.Empty;
			diffPieText.text = string.Empty;
			diffAgiText.text = string.Empty;
			diffLukText.text = string.Empty;

			nameText.text = m_synthesize.card.cardName;
			levelText.text = m_synthesize.card.level.ToString();
			expText.text =m_synthesize.card.exp.ToString();
			// The final text has the form "exp/nextExp", for example "250/300".
			expText.text = m_synthesize.card.exp.ToString() + "/" + m_synthesize.card.nextExp.ToString();
			hpText.text = m_synthesize.card.maxHp.ToString();
			strText.text = m_synthesize.card.str.ToString();
			inteText.text = m_synthesize.card.inte.ToString();
			vitText.text = m_synthesize.card.vit.ToString();
			pieText.text = m_synthesize.card.pie.ToString();
			agiText.text = m_synthesize.card.agi.ToString();
			lukText.text = m_synthesize.card.luk.ToString();
			
			// Only gains above zero are shown; zero or negative diffs keep the empty text.
			if (0 < m_synthesize.diff.level)
			{
				diffLevelText.text = string.Format(Constants.DiffTextFormat, m_synthesize.diff.level.ToString());
			}
			if (0 < m_synthesize.diff.maxHp)
			{
				diffHpText.text = string.Format(Constants.DiffTextFormat, m_synthesize.diff.maxHp.ToString());
			}
			if (0 < m_synthesize.diff.str)
			{
				diffStrText.text = string.Format(Constants.DiffTextFormat, m_synthesize.diff.str.ToString());
			}
			if (0 < m_synthesize.diff.inte)
			{
				diffInteText.text = string.Format(Constants.DiffTextFormat, m_synthesize.diff.inte.ToString());
			}
			if (0 < m_synthesize.diff.vit)
			{
				diffVitText.text = string.Format(Constants.DiffTextFormat, m_synthesize.diff.vit.ToString());
			}
			if (0 < m_synthesize.diff.pie)
			{
				diffPieText.text = string.Format(Constants.DiffTextFormat, m_synthesize.diff.pie.ToString());
			}
			if (0 < m_synthesize.diff.agi)
			{
				diffAgiText.text = string.Format(Constants.DiffTextFormat, m_synthesize.diff.agi.ToString());
			}
			if (0 < m_synthesize.diff.luk)
			{
				diffLukText.text = string.Format(Constants.DiffTextFormat, m_synthesize.diff.luk.ToString());
			}
		}

		/// <summary>
		/// Runs each time the gauge finishes a pass. With diff.level 2, the first call starts the
		/// level-up effect, moves the count to 1 and plays another full pass. The second call moves
		/// the count to 0 and plays a final pass to the new card's fraction with no callback. With
		/// no level gain the count goes from 0 to -1, the effect is not started, and the final pass
		/// is played once more.
		/// </summary>
		private void OnExpGuageInfo()
		{
			if (!m_playLevelUpFlg && 0 < m_levelUpCount)
			{
				m_playLevelUpFlg = true;
				PlayLevelUp();
			}
			m_levelUpCount--;

			if (m_levelUpCount <= 0)
			{
				var value = ((float)m_synthesize.card.exp - (float)m_synthesize.card.startExp) / ((float)m_synthesize.card.nextExp - (float)m_synthesize.card.startExp);
				expGauge.Play(0, 0, value, null);
			}
			else
			{
				expGauge.Play(0, 0, 1f, OnExpGuageInfo);
			}
		}

		/// <summary>
		/// Removes any earlier icon, then adds at most one. A Basis rank gets the basis icon, plus
		/// the holy count when law is above zero or else the dark count when chaos is above zero.
		/// An Advanced rank gets the holy or the dark icon by the same law-first test, or none when
		/// both are zero. Any other rank gets no icon.
		/// </summary>
		private void SetJobIcon()
		{
			foreach (Transform child in jobIconBase.transform)
			{
				Destroy(child.gameObject);
			}

			if (m_synthesize.card.jobRank == Db.JobRank.Basis)
			{
				var jobIcoin = Instantiate(jobBasisIconPrefab);
				jobIcoin.transform.SetParent(jobIconBase.transform);
				jobIcoin.transform.localPosition = Vector3.zero;
				jobIcoin.transform.localScale = Vector3.one;
				jobIcoin.ChangeTexture(m_synthesize.card.jobId.ToString());

				if (0 < m_synthesize.card.law)
				{
					jobIcoin.SetHolyNum(m_synthesize.card.law, m_synthesize.card.maxLaw);
				}
				else if (0 < m_synthesize.card.chaos)
				{
					jobIcoin.SetDarkNum(m_synthesize.card.chaos, m_synthesize.card.maxChaos);
				}
			}
			else if (m_synthesize.card.jobRank == Db.JobRank.Advanced)
			{
				if (0 < m_synthesize.card.law)
				{
					var jobIcoin = Instantiate(jobSeniorHolyIconPrefab);
					jobIcoin.transform.SetParent(jobIconBase.transform);
					jobIcoin.transform.localPosition = Vector3.zero;
					jobIcoin.transform.localScale = Vector3.one;
					jobIcoin.ChangeTexture(m_synthesize.card.jobId.ToString());
				}
				else if (0 < m_synthesize.card.chaos)
				{
					var jobIcoin = Instantiate(jobSeniorDarkIconPrefab);
					jobIcoin.transform.SetParent(jobIconBase.transform);
					jobIcoin.transform.localPosition = Vector3.zero;
					jobIcoin.transform.localScale = Vector3.one;
					jobIcoin.ChangeTexture(m_synthesize.card.jobId.ToString());
				}
			}
		}

		/// <summary>
		/// Shows the level-up effect, then after 2 seconds moves on to the skill level-up step if
		/// any skill levelled up, or else straight to the release step.
		/// </summary>
		private void PlayLevelUp()
		{
			levelUpLwf.gameObject.SetActive(true);
			levelUpLwf.Play();

			if (0 < m_levelUpSkillList.Count)
			{
				// TweenNull on this GameObject is used only as a 2 second timer before the next
				// step.
				TweenNull.Add(this.gameObject, 2f).Then(PlaySkillLevelUp);
			}
			else if (0 < m_releaseSkillList.Count)
			{
				TweenNull.Add(this.gameObject, 2f).Then(PlaySkillRelease);
			}
		}

		/// <summary>
		/// Hides the level-up effect if it is still showing, starts the skill level-up effect and
		/// the icon animations, and schedules the release step 2 seconds later when there are
		/// released skills.
		/// </summary>
		private void PlaySkillLevelUp()
		{
			if (levelUpLwf.gameObject.activeSelf)
			{
				levelUpLwf.gameObject.SetActive(false);
				levelUpLwf.Stop();
			}

			levelUpSkillLwf.gameObject.SetActive(true);
			levelUpSkillLwf.Play();

			foreach (var levelup in m_levelUpSkillList)
			{
				levelup.SetPlayAnime(true);
			}

			if (0 < m_releaseSkillList.Count)
			{
				TweenNull.Add(this.gameObject, 2f).Then(PlaySkillRelease);
			}
		}
		
		/// <summary>
		/// Last step of the chain. It plays a voice for the card, hides both earlier effects, stops
		/// the level-up icon animations, and animates the released icons at index 0 or 1. Those are
		/// the two slots that RefleshParticle places on page 1.
		/// </summary>
		private void PlaySkillRelease()
		{
			SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(m_synthesize.card.cardId, 10180002L);
			
			particleChar.SetActive(true);

			if (levelUpLwf.gameObject.activeSelf)
			{
				levelUpLwf.gameObject.SetActive(false);
				levelUpLwf.Stop();
			}

			if (levelUpSkillLwf.gameObject.activeSelf)
			{
				levelUpSkillLwf.gameObject.SetActive(false);
				levelUpSkillLwf.Stop();
			}

			foreach (var levelup in m_levelUpSkillList)
			{
				levelup.SetPlayAnime(false);
			}

			foreach (var release in m_releaseSkillList)
			{
				int id = release.GetIndex();
				if (id == 0 || id == 1)
				{
					release.SetPlayAnime(true);
				}
			}

			// Lights the particles for whichever page the pager shows now.
			RefleshParticle();

			releaseSkillLwf.gameObject.SetActive(true);
			releaseSkillLwf.Play();
		}

		/// <summary>
		/// Rebuilds both icon lists and fills the pager. Non-inherited skills come first, in list
		/// order, and inherited skills go at the end, with consecutive indexes. For skills A
		/// (inherited), B and C, the indexes are B=0, C=1 and A=2. A null skillList leaves both
		/// lists empty.
		/// </summary>
		private void CreateSkillBarList()
		{
			m_levelUpSkillList = new List<SynthesisResultSkillSetIcon>();
			m_releaseSkillList = new List<SynthesisResultSkillSetIcon>();

			// 表示するスキルの生成
			if (m_synthesize.card.skillList != null)
			{
				var inheritSkill = new List<Models.Skill>();
				int count = 0;

				foreach (var skill in m_synthesize.card.skillList)
				{
					// 継承はいちばん最後に配置する
					if (skill.inheritanceType == Db.AcquisitionMethod.Inheritance)
					{
						inheritSkill.Add(skill);
						continue;
					}
					else
					{
						CreateSkill(skill, count);
						count++;
					}
				}

				foreach (var skill in inheritSkill)
				{
					CreateSkill(skill, count);
					count++;
				}
			}
		}

		/// <summary>
		/// Adds one icon to the pager and checks it against the diff. Only the first diff skill
		/// with the same skillSeqId is used. A level above zero shows the gain and puts the icon in
		/// the level-up list; a releaseStatus of Complete puts it in the release list.
		/// </summary>
		private void CreateSkill(Models.Skill skill, int index)
		{
			var skillIcoon = Instantiate(setSkillIconPrefab);
			scrollPager.SetChild(skillIcoon.gameObject);
			skillIcoon.Setup(skill);
			skillIcoon.SetupIndex(index);

			if (m_synthesize.diff != null && m_synthesize.diff.skillList != null)
			{
				foreach (Models.Skill skillDiff in m_synthesize.diff.skillList)
				{
					if (skill.skillSeqId == skillDiff.skillSeqId)
					{
						if (0 < skillDiff.level)
						{
							skillIcoon.SetUpLevel(skillDiff.level);
							m_levelUpSkillList.Add(skillIcoon);
						}
						
						if (skillDiff.releaseStatus == Db.ReleaseStatus.Complete)
						{
							m_releaseSkillList.Add(skillIcoon);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// The close callback runs before the view removes itself.
		/// </summary>
		private void OnClickCloselButton()
		{
			if (m_onCloseWindow != null)
			{
				m_onCloseWindow();
			}

			RemoveSelf();
		}

		private void OnClickLeftButton()
		{
			RefleshParticle();
		}

		private void OnClickRightButton()
		{
			RefleshParticle();
		}

		/// <summary>
		/// Assumes two icons per page: page p holds the 1-based indexes 2p-1 and 2p. For example,
		/// page 2 holds GetIndex 2 and 3. A released icon in the first slot lights
		/// particlePeculiar1 and one in the second lights particlePeculiar2. Both particles go off
		/// first and stay off on pages with no released skill. Icons on other pages are not stopped
		/// here.
		/// </summary>
		private void RefleshParticle()
		{
			particlePeculiar1.SetActive(false);
			particlePeculiar2.SetActive(false);

			int pageNum = scrollPager.GetPageNum();
			foreach (var release in m_releaseSkillList)
			{
				int index = release.GetIndex() + 1;

				if ((pageNum * 2 - 1 <= index) && (index <= pageNum * 2))
				{
					if (index % 2 == 1)
					{
						release.SetPlayAnime(true);
						particlePeculiar1.SetActive(true);
					}
					else
					{
						release.SetPlayAnime(true);
						particlePeculiar2.SetActive(true);
					}
				}
			}
		}
	}
}
