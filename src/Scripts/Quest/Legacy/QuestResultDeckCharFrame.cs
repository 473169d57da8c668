/*
 * Shows one deck character's growth after a quest: card art, level, exp, soul, stats with their
 * gains and a job icon, then animates the result in stages. Awake starts loading four LWF players,
 * and their load callbacks stop each movie and set ready flags that the coroutines poll. Setup
 * fills the frame and sets scene to 1, and CheckScene then runs the coroutine for the current
 * scene. SceneGage steps the exp gauge, firing level-up animations along the way, then moves to
 * SceneIcon, which plays the max-level and promotion icons and ends at scene 3. EndAnimation lets
 * a caller skip ahead to the final state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class QuestResultDeckCharFrame : MonoBehaviour
    {
        [SerializeField]
        private Image cardFrame;
		[SerializeField]
		private GameObject jobIconBase;
		[SerializeField]
		private GameObject impossibilityIcon;
		[SerializeField]
		private UILWFPlayer veryIconLwf;
		[SerializeField]
		private UILWFPlayer levelRiseIconLwf;
		[SerializeField]
		private UILWFPlayer promotoIconLwf;
		[SerializeField]
		private UILWFPlayer jobIconLwf;
		[SerializeField]
		private DeckIndexIcon deckIndexIcon;
		[SerializeField]
		private VerticalText charNameText;
		[SerializeField]
		private QuestResultExpGuage expGuage;
		[SerializeField]
		private GameObject fadeImage;
		[SerializeField]
		private RaceIcon raceIcon;
		[SerializeField]
		private GenerationIcon generationIcon;
		[SerializeField]
		private Material grayScaleMaterial;
		[SerializeField]
		private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
		[SerializeField]
		private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
		[SerializeField]
		private JobBasisIcon jobBasisIconPrefab;
        [SerializeField]
        private Text soulText;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Text expText;
        [SerializeField]
        private Text hpText;
        [SerializeField]
        private Text strText;
        [SerializeField]
        private Text vitText;
        [SerializeField]
        private Text inteText;
        [SerializeField]
        private Text dexText;
        [SerializeField]
        private Text agiText;
        [SerializeField]
        private Text lukText;
		[SerializeField]
		private Text plusHpText;
		[SerializeField]
		private Text plusStrText;
		[SerializeField]
		private Text plusVitText;
		[SerializeField]
		private Text plusInteText;
		[SerializeField]
		private Text plusDexText;
		[SerializeField]
		private Text plusAgiText;
		[SerializeField]
		private Text plusLukText;

		/// <summary>
		/// Set by Setup and read by every later step, so Setup must run before any scene coroutine
		/// or EndAnimation.
		/// </summary>
		private GrowthCard m_growthCardInfo;
		/// <summary>
		/// Ready flags, each set only by the matching load callback; the coroutines wait on them
		/// before touching a movie.
		/// </summary>
		private bool isLevelUpLwf;
		private bool isVeryIconLwf;
		private bool isPromotoIconLwf;
		private bool isJobIconLwf;

		/// <summary>
		/// Stage counter: 0 until Setup, then 1 (gauge), 2 (icons) and 3 (end), matching the values
		/// in Constants.
		/// </summary>
		private int scene;
		/// <summary>
		/// Becomes true after the first level-up run attaches its enterFrame handler, so a later
		/// run knows to clear that handler before starting again.
		/// </summary>
		private bool isPlayLevelUp;

		public GameObject FadeImage
		{
			get { return this.fadeImage; }
		}

        private void Awake()
        {
			this.isPlayLevelUp = false;
			// Loading is asynchronous; each callback stops its movie, so nothing plays until a
			// scene asks for it.
			this.levelRiseIconLwf.Load(this.OnLoadLevelUpLwfPlayer);
			this.veryIconLwf.Load(this.OnLoadVeryIconLwfPlayer);
			this.promotoIconLwf.Load(this.OnLoadPromotoIconLwfPlayer);
			this.jobIconLwf.Load(this.OnLoadJobIconLwfPlayer);

			this.scene = 0;
			// SetParam writes only nonzero gains, so clearing here leaves stats with no gain
			// blank.
			this.plusHpText.text = string.Empty;
			this.plusStrText.text = string.Empty;
			this.plusVitText.text = string.Empty;
			this.plusInteText.text = string.Empty;
			this.plusDexText.text = string.Empty;
			this.plusAgiText.text = string.Empty;
			this.plusLukText.text = string.Empty;

        }

		public void Setup(GrowthCard growthCardInfo)
		{
			this.m_growthCardInfo = growthCardInfo;

            this.cardFrame.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(this.m_growthCardInfo.card.cardId), BundleCacheLevel.MIN, false);

			this.levelText.text = this.m_growthCardInfo.card.level.ToString();
			this.expText.text = this.m_growthCardInfo.card.exp.ToString();
			this.soulText.text = this.m_growthCardInfo.card.soul.ToString() + "/" + this.m_growthCardInfo.card.maxSoul.ToString();
			// Gives the gauge the exp bounds from before and after the quest plus the level
			// difference; SceneGage then advances it with MoveGage.
			this.expGuage.SetExpAnimation(this.m_growthCardInfo.beforeStartExp, this.m_growthCardInfo.beforeExp, this.m_growthCardInfo.beforeNextExp, this.m_growthCardInfo.card.startExp, this.m_growthCardInfo.card.exp, this.m_growthCardInfo.card.nextExp, this.m_growthCardInfo.diff.level);
			this.deckIndexIcon.ChangeTexture(this.m_growthCardInfo.card.slot.ToString());

			// A soul of zero or less marks the character as unusable with the impossibility icon
			// and a grayscale frame.
			if (this.m_growthCardInfo.card.soul <= 0)
			{
				this.impossibilityIcon.SetActive(true);
				cardFrame.material = this.grayScaleMaterial;
			}
			else
			{
				this.impossibilityIcon.SetActive(false);
			}

			this.SetJobIcon();
			this.SetParam();

			// Scene 1 makes CheckScene start the gauge coroutine.
			this.scene = 1;
			this.CheckScene();
		}

		/// <summary>
		/// Each stat shows the card's current value, with the gain beside it only when the diff is
		/// nonzero; for example, diff.str of 3 gives "(+3)". The dex text shows card.pie.
		/// </summary>
		private void SetParam()
		{
			this.hpText.text = this.m_growthCardInfo.card.maxHp.ToString();
			if (this.m_growthCardInfo.diff.maxHp != 0L)
			{
				this.plusHpText.text = string.Format("(+{0})", this.m_growthCardInfo.diff.maxHp);
			}

			this.strText.text = this.m_growthCardInfo.card.str.ToString();
			if (this.m_growthCardInfo.diff.str != 0L)
			{
				this.plusStrText.text = string.Format("(+{0})", this.m_growthCardInfo.diff.str);
			}

			this.vitText.text = this.m_growthCardInfo.card.vit.ToString();
			if (this.m_growthCardInfo.diff.vit != 0L)
			{
				this.plusVitText.text = string.Format("(+{0})", this.m_growthCardInfo.diff.vit);
			}

			this.inteText.text = this.m_growthCardInfo.card.inte.ToString();
			if (this.m_growthCardInfo.diff.inte != 0L)
			{
				this.plusInteText.text = string.Format("(+{0})", this.m_growthCardInfo.diff.inte);
			}

			this.dexText.text = this.m_growthCardInfo.card.pie.ToString();
			if (this.m_growthCardInfo.diff.pie != 0L)
			{
				this.plusDexText.text = string.Format("(+{0})", this.m_growthCardInfo.diff.pie);
			}

			this.agiText.text = this.m_growthCardInfo.card.agi.ToString();
			if (this.m_growthCardInfo.diff.agi != 0L)
			{
				this.plusAgiText.text = string.Format("(+{0})", this.m_growthCardInfo.diff.agi);
			}

			this.lukText.text = this.m_growthCardInfo.card.luk.ToString();
			if (this.m_growthCardInfo.diff.luk != 0L)
			{
				this.plusLukText.text = string.Format("(+{0})", this.m_growthCardInfo.diff.luk);
			}
		}

		private void SetJobIcon()
		{
			// Clears any icon left from an earlier Setup so icons don't stack; Unity's Destroy
			// takes effect at the end of the frame.
			foreach (Transform transform in this.jobIconBase.transform)
			{
				Object.Destroy(transform.gameObject);
			}
			// Rank 1 always gets the basis icon, with a holy count when law is positive, otherwise
			// a dark count when chaos is positive, and no count when both are zero.
			if (this.m_growthCardInfo.card.jobRank == 1L)
			{
				JobBasisIcon jobBasisIcon = Object.Instantiate<JobBasisIcon>(this.jobBasisIconPrefab);
				jobBasisIcon.transform.SetParent(this.jobIconBase.transform);
				jobBasisIcon.transform.localPosition = Vector3.zero;
				jobBasisIcon.transform.localScale = Vector3.one;
				jobBasisIcon.ChangeTexture(this.m_growthCardInfo.card.jobId.ToString());
				if (0L < this.m_growthCardInfo.card.law)
				{
					jobBasisIcon.SetHolyNum(this.m_growthCardInfo.card.law, this.m_growthCardInfo.card.maxLaw);
				}
				else if (0L < this.m_growthCardInfo.card.chaos)
				{
					jobBasisIcon.SetDarkNum(this.m_growthCardInfo.card.chaos, this.m_growthCardInfo.card.maxChaos);
				}
			}
			else if (this.m_growthCardInfo.card.jobRank == 2L)
			{
				if (0L < this.m_growthCardInfo.card.law)
				{
					JobSeniorHolyIcon jobSeniorHolyIcon = Object.Instantiate<JobSeniorHolyIcon>(this.jobSeniorHolyIconPrefab);
					jobSeniorHolyIcon.transform.SetParent(this.jobIconBase.transform);
					jobSeniorHolyIcon.transform.localPosition = Vector3.zero;
					jobSeniorHolyIcon.transform.localScale = Vector3.one;
					jobSeniorHolyIcon.ChangeTexture(this.m_growthCardInfo.card.jobId.ToString());
				}
				else if (0L < this.m_growthCardInfo.card.chaos)
				{
					JobSeniorDarkIcon jobSeniorDarkIcon = Object.Instantiate<JobSeniorDarkIcon>(this.jobSeniorDarkIconPrefab);
					jobSeniorDarkIcon.transform.SetParent(this.jobIconBase.transform);
					jobSeniorDarkIcon.transform.localPosition = Vector3.zero;
					jobSeniorDarkIcon.transform.localScale = Vector3.one;
					jobSeniorDarkIcon.ChangeTexture(this.m_growthCardInfo.card.jobId.ToString());
				}
			}
		}

		/// <summary>
		/// Only scenes 1 and 2 start work, so reaching 3 (or staying at 0) ends the chain.
		/// </summary>
		private void CheckScene()
		{
			switch (this.scene)
			{
				case Constants.SceneInit:
					break;
				case Constants.SceneGage:
					this.StartCoroutine(this.SceneGage());
					break;
				case Constants.SceneIcon:
					this.StartCoroutine(this.SceneIcon());
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Polls the gauge every 0.01 s: a MoveGage result of 1 starts a level-up animation
		/// alongside the loop, and it can do so several times; any result of 2 or more ends the
		/// loop and moves on to the icon scene.
		/// </summary>
		private IEnumerator SceneGage()
		{
			int playType = 0;
			while (playType < 2)
			{
				yield return new WaitForSeconds(0.01f);
				playType = this.expGuage.MoveGage();
				if (playType == 1)
				{
					this.StartCoroutine(this.SceneLevelUp());
				}
			}
			this.scene++;
			this.CheckScene();
		}

		private IEnumerator SceneLevelUp()
		{
			// Waits for the level-up movie to load, because its callback would otherwise stop a
			// movie that had already started.
			while (!this.isLevelUpLwf)
			{
				yield return new WaitForSeconds(0.01f);
			}

			// Removes the handler from a run that is still counting, so the frame count restarts
			// with this run.
			if (this.isPlayLevelUp)
			{
				this.levelRiseIconLwf.CurrentMovie.ClearEventHandler("enterFrame");
			}

			int currentFrame = 0;
			this.levelRiseIconLwf.GotoAndPlay(1);
			this.isPlayLevelUp = true;
			// The handler counts frames in its own local counter; once the count reaches 62
			// (MaxLevelUpMovieFrame), it removes itself.
			this.levelRiseIconLwf.CurrentMovie.AddEventHandler("enterFrame", delegate(LWF.Movie m)
			{
				currentFrame++;
				if (currentFrame >= Constants.MaxLevelUpMovieFrame)
				{
					this.levelRiseIconLwf.CurrentMovie.ClearEventHandler("enterFrame");
				}
			});
		}

		private IEnumerator SceneIcon()
		{
			// Waits for the job, max-level and promotion movies to load; the level-up movie is not
			// part of this wait.
			while (!this.isJobIconLwf || (!this.isVeryIconLwf || !this.isPromotoIconLwf))
			{
				yield return new WaitForSeconds(0.01f);
			}
			// The max-level icon plays only when level equals maxLevel.
			if (this.m_growthCardInfo.card.level == this.m_growthCardInfo.card.maxLevel)
			{
				this.veryIconLwf.Play();
			}
			if (this.m_growthCardInfo.card.canPromoto)
			{
				this.promotoIconLwf.Play();
				this.jobIconLwf.Play();
			}
			// Moves to scene 3, so CheckScene starts nothing more.
			this.scene++;
			this.CheckScene();
			yield break;
		}

		/// <summary>
		/// Skips to the final state while scene is below 3: finishes the gauge, starts a level-up
		/// animation when EndMoveGage returns true, and plays the same icons SceneIcon would. It
		/// does not change scene.
		/// </summary>
		public void EndAnimation()
		{
			if (this.scene < Constants.SceneEnd)
			{
				if (this.expGuage.EndMoveGage())
				{
					this.StartCoroutine(this.SceneLevelUp());
				}
				if (this.m_growthCardInfo.card.level == this.m_growthCardInfo.card.maxLevel)
				{
					this.veryIconLwf.Play();
				}
				if (this.m_growthCardInfo.card.canPromoto)
				{
					this.promotoIconLwf.Play();
					this.jobIconLwf.Play();
				}
			}
		}

		/// <summary>
		/// Each load callback marks its player ready and stops it straight away, so it waits for an
		/// explicit play.
		/// </summary>
		private void OnLoadLevelUpLwfPlayer(LWF.Movie movie)
		{
            this.isLevelUpLwf = true;
			this.levelRiseIconLwf.Stop();
		}

		private void OnLoadVeryIconLwfPlayer(LWF.Movie movie)
		{
			this.isVeryIconLwf = true;
			this.veryIconLwf.Stop();
		}

		private void OnLoadJobIconLwfPlayer(LWF.Movie movie)
		{
			this.isJobIconLwf = true;
			this.jobIconLwf.Stop();
		}

		private void OnLoadPromotoIconLwfPlayer(LWF.Movie movie)
		{
			this.isPromotoIconLwf = true;
			this.promotoIconLwf.Stop();
		}

		/// <summary>
		/// The scene values must match the cases in CheckScene, and MaxLevelUpMovieFrame counts
		/// enterFrame events.
		/// </summary>
		private static class Constants
		{
			public const string FormatFormationPlus = "(+{0})";
			public const int SceneInit = 0;
			public const int SceneGage = 1;
			public const int SceneIcon = 2;
			public const int SceneEnd = 3;
			public const int MaxLevelUpMovieFrame = 62;
		}
    }
}
