/*
 * Runs the frame shown after a gacha card is picked. Initialized wires the skill-list button, and
 * SetUpSub fills the level text and rebuilds the job icon from m_cardInfo and jobIconBase. Setup
 * stores a skill list, which is read only when the button is pressed, so Setup must run before
 * that click for the list view to receive skills. SetJobIcon clears the icon holder on each call,
 * so calling SetUpSub again swaps the icon instead of stacking a second one.
 */
namespace Quavibex
{
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// ガチャのカードを選択後のフレーム.
    /// </summary>
    public class GachaSelectedFrameGeneration2 : GachaSelectedFrameBase
    {
        /// <summary>
        /// レベルの文字表示
        /// <summary>
        [SerializeField]
        private Text levelText;

        /// <summary>
        /// 上級職(聖)アイコンプレハブ
        /// <summary>
        [SerializeField]
        private JobSeniorHolyIcon jobSeniorHolyIconPrefab;

        /// <summary>
        /// 上級職(闇)アイコンプレハブ
        /// <summary>
        [SerializeField]
        private JobSeniorDarkIcon jobSeniorDarkIconPrefab;

        /// <summary>
        /// 職業アイコンプレハブ
        /// <summary>
        [SerializeField]
        private JobBasisIcon jobBasisIconPrefab;

        /// <summary>
        /// スキルアイコンプレハブ
        /// <summary>
        [SerializeField]
        private GachaSkillIcon skillIconPrefab;

        /// <summary>
        /// スキル
        /// <summary>
        private List<Models.Skill> m_skillList = null;

        /// <summary>
        /// スキルリスト起動ボタン
        /// <summary>
        [SerializeField]
        private Button skillListButton;

        /// <summary>
        /// 初期化.
        /// </summary>
        public override void Initialized()
        {
            // Each press opens the skill list through OnClickSkillListButton; this runs once per
            // Initialized call, so a second call adds a second subscription.
            skillListButton.OnClickAsObservable().Subscribe(_ => OnClickSkillListButton());
        }

        /// <summary>
        /// 初期化後の初期設定.
        /// </summary>
        public override void SetUpSub()
        {
            // m_cardInfo must already be set before SetUpSub runs, since both the level text and
            // SetJobIcon read it.
            this.levelText.text = this.m_cardInfo.level.ToString();

            this.SetJobIcon();
        }

        /// <summary>
        /// 職業アイコンのセット.
        /// </summary>
        private void SetJobIcon()
        {
            // Clears icons left by an earlier call. Destroy is deferred to the end of the frame,
            // so the old children stay under jobIconBase until then, next to the newly created
            // icon.
            foreach (Transform child in this.jobIconBase.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

            // Rank 1 always gets the basic job icon. Rank 2 gets a holy or dark senior icon chosen
            // by law and chaos. Any other rank leaves jobIconBase empty after the clear above.
            if (this.m_cardInfo.jobRank == 1)
            {
                JobBasisIcon jobBasisIcon = Instantiate(this.jobBasisIconPrefab);
                // SetParent keeps the world transform by default, so the local position and scale
                // are reset next to put the icon at the holder's origin at unit size.
                jobBasisIcon.transform.SetParent(this.jobIconBase.transform);
                jobBasisIcon.transform.localPosition = UnityEngine.Vector3.zero;
                jobBasisIcon.transform.localScale = UnityEngine.Vector3.one;
                // The texture is chosen from the job id written as a string, for example jobId 12
                // becomes "12".
                jobBasisIcon.ChangeTexture(this.m_cardInfo.jobId.ToString());
                // law is checked first, so when both law and chaos are positive only the holy
                // count is shown. When both are zero or less, no count is set.
                if (0 < this.m_cardInfo.law)
                {
                    jobBasisIcon.SetHolyNum(this.m_cardInfo.law, this.m_cardInfo.maxLaw);
                }
                else if(0 < this.m_cardInfo.chaos)
                {
                    jobBasisIcon.SetDarkNum(this.m_cardInfo.chaos, this.m_cardInfo.maxChaos);
                }
            }
            else if (this.m_cardInfo.jobRank == 2)
            {
                // The same law-before-chaos order decides the senior icon. With law 0 and chaos 0,
                // a rank 2 card shows no icon at all.
                if(0 < this.m_cardInfo.law)
                {
                    JobSeniorHolyIcon jobSeniorHolyIcon = Instantiate(this.jobSeniorHolyIconPrefab);
                    jobSeniorHolyIcon.transform.SetParent(this.jobIconBase.transform);
                    jobSeniorHolyIcon.transform.localPosition = UnityEngine.Vector3.zero;
                    jobSeniorHolyIcon.transform.localScale = UnityEngine.Vector3.one;
                    jobSeniorHolyIcon.ChangeTexture(this.m_cardInfo.jobId.ToString());
                }
                else if(0 < this.m_cardInfo.chaos)
                {
                    JobSeniorDarkIcon jobSeniorDarkIcon = Instantiate(this.jobSeniorDarkIconPrefab);
                    jobSeniorDarkIcon.transform.SetParent(this.jobIconBase.transform);
                    jobSeniorDarkIcon.transform.localPosition = UnityEngine.Vector3.zero;
                    jobSeniorDarkIcon.transform.localScale = UnityEngine.Vector3.one;
                    jobSeniorDarkIcon.ChangeTexture(this.m_cardInfo.jobId.ToString());
                }
            }
        }

        /// <summary>
        /// スキル情報
        /// <summary>
        public void Setup(List<Models.Skill> skillList)
        {
            // Keeps the list by reference; the list view later receives this same list object.
            m_skillList = skillList;
        }

        /// <summary>
        /// スキルリスト起動ボタン押下時.
        /// </summary>
        private void OnClickSkillListButton()
        {
            var ctx = new GachaSkillListView.Context();
            // If Setup was never called, m_skillList is still null when it is handed to the list
            // view.
            ctx.SkillModelList = m_skillList;
            SingletonComponent<ViewService>.Instance.AddView(ctx);

            // The tutorial checkpoint is signalled only after the list view has been added.
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        /// <summary>
        /// 定数.
        /// </summary>
        private static class Constants
        {
            /// <summary>
            /// スキルアイコンの表示数
            /// </summary>
            public const int SkillIconNum = 7;

            /// <summary>
            /// ツールチップの位置(調整)
            /// </summary>
            public const float DefoToolThipX = 54;

            /// <summary>
            /// ツールチップの位置(調整)
            /// </summary>
            public const float DefoToolThipY = 110;

            /// <summary>
            /// 表示アイテムのサイズ(高さ)
            /// </summary>
            public const float ItemSizeY = 37;
        }
    }
}
