/*
 * Shows one skill in a synthesis result, with an optional selection animation. Awake blanks the
 * texts, loads the animation, and hides it; the load callback stops the movie so it stays still
 * until SetPlayAnime(true). Setup adds a SynthesisSkillIcon, fills the name from the active or
 * passive data and the level, and grays the entry when releaseStatus is 0. SetUpLevel writes the
 * level gain, and SetupIndex/GetIndex hold a position supplied by the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class SynthesisResultSkillSetIcon : MonoBehaviour
    {
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Text diffLevelText;
        [SerializeField]
        private Text levelLabel;
        [SerializeField]
        private GameObject iconBase;
        [SerializeField]
        private GameObject iconPrefab;
        [SerializeField]
        private UILWFPlayer selectLwf;

        private Skill m_skillInfo;
        private AllUnitSkillActiveIcon activeIcon;
        private AllUnitSkillPassiveIcon passiveIcon;
        private int m_index;
        private SynthesisSkillIcon m_icon;

        /// <summary>
        /// The gain format: a gain of 3 is shown as "(↑3)".
        /// </summary>
        private static class Constants
        {
            public const string DiffTextFormat = "(↑{0})";
        }

        private void Awake() 
        {
            nameText.text = string.Empty;
            levelText.text = string.Empty;
            diffLevelText.text = string.Empty;

			// Load completes through OnLoadSelectLwf; the object is hidden right away either way.
			selectLwf.Load( OnLoadSelectLwf );	
            selectLwf.gameObject.SetActive( false );
        }

		/// <summary>
		/// Stops the movie once it has loaded, so it does not run before SetPlayAnime asks for it.
		/// </summary>
		private void OnLoadSelectLwf( LWF.Movie movieObj )
		{
            selectLwf.Stop();
		}


        /// <summary>
        /// Shows and plays the animation, or hides and stops it.
        /// </summary>
        public void SetPlayAnime( bool bPlay )
        {
            if(bPlay)
            {
                selectLwf.gameObject.SetActive( true );	
                selectLwf.Play();
            }
            else
            {
                selectLwf.gameObject.SetActive( false );	
                selectLwf.Stop();
            }
        }

        public void Setup(Skill skillInfo)
        {
            m_skillInfo = skillInfo;

            // The icon instance is kept in m_icon before the gray check below, so the gray step
            // can reach it.
            GameObject obj = Instantiate(iconPrefab);
            var icon = obj.GetComponent<SynthesisSkillIcon>();
            icon.Setup(m_skillInfo);
            m_icon = icon;
            // Active data wins over passive; with neither, the name stays empty from Awake.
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
            levelText.text = m_skillInfo.level.ToString();
            // 未発見の場合グレーアウトする
            if (skillInfo.releaseStatus == 0)
            {
                SetShowReleaseStatusFrame();
            }
        }

        /// <summary>
        /// アイコンのIndexを設定
        /// </summary>
        /// <param name="index">Index.</param>
        public void SetupIndex(int index)
        {
            m_index = index;
        }

        /// <summary>
        /// アイコンのIndexを返還
        /// </summary>
        /// <returns>The index.</returns>
        public int GetIndex()
        {
            return m_index;
        }

        private void SetShowReleaseStatusFrame()
        {
            nameText.color = Color.gray;
            levelText.color = Color.gray;
            levelLabel.color = Color.gray;
            if (m_icon != null)
            {
                m_icon.SetGrayScale();
            }
        }

        /// <summary>
        /// Only fills the gain text; the level text itself is unchanged.
        /// </summary>
        public void SetUpLevel(long level)
        {
            diffLevelText.text = string.Format(Constants.DiffTextFormat, level.ToString()); ;
        }

        /// <summary>
        /// Hides only the level label; the other texts stay visible.
        /// </summary>
        public void SetBlank()
        {
            levelLabel.gameObject.SetActive(false);
        }

        public Skill GetSkillInfo()
        {
            return m_skillInfo;
        }
    }
}
