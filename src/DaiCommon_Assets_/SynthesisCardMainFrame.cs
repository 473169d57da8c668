/*
 * Shows the card on the synthesis material stand: its image, an optional vertical name, level,
 * soul, job, generation and race icons, plus an experience text and gauge that preview the gain
 * passed to Setup. Setup fills everything and records the built job icon in m_jobIcon. GetAllImage
 * and GetAllText then return lists of the graphics it shows, so both need Setup to have run first.
 * Icons here are placed at scale 1, and the class has no click, hover or gray-out handling.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 合成時の素材台に置いてあるカードのフレーム
    /// </summary>
    public class SynthesisCardMainFrame : MonoBehaviour
    {
        /// <summary> カードフレーム </summary>
        [SerializeField]
        private Image cardFrame;
        /// <summary> 名前テキスト </summary>
        [SerializeField]
        private VerticalText nameText;
        /// <summary> レベルテキスト </summary>
        [SerializeField]
        private Text levelText;
        /// <summary> ソウルテキスト </summary>
        [SerializeField]
        private Text soulText;
        /// <summary> レベルのラベル </summary>
        [SerializeField]
        private Text levelLabel;
        /// <summary> ソウルのラベル </summary>
        [SerializeField]
        private Text soulLabel;
        /// <summary> 経験値テキスト </summary>
        [SerializeField]
        private Text expText;
        /// <summary> ジョブの親オブジェクト </summary>
        [SerializeField]
        private GameObject jobIconBase;
        /// <summary> 上級ジョブアイコンプレハブ </summary>
        [SerializeField]
        private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        /// <summary> 上級ジョブアイコンプレハブ </summary>
        [SerializeField]
        private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        /// <summary> 基本のジョブアイコンプレハブ </summary>
        [SerializeField]
        private JobBasisIcon jobBasisIconPrefab;
        /// <summary> 世代の親オブジェクト </summary>
        [SerializeField]
        private GameObject geneartionIconBase;
        /// <summary> 世代アイコンプレハブ </summary>
        [SerializeField]
        private GenerationIcon geneartionIconPrefab;
        /// <summary> 経験値ゲージ </summary>
        [SerializeField]
        private SynthesisExpGauge expGauge;
        /// <summary> 全軍アイコン </summary>
        [SerializeField]
        private RaceIcon raceIcon;

        /// <summary> 表示カード </summary>
        private Card m_cardInfo;
        /// <summary> ジョブアイコン </summary>
        private GameObject m_jobIcon;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="card">表示カードの情報</param>
        /// <param name="exp">今回増加する経験値</param>
        public void Setup(Card card, long exp)
        {
            //カード情報取得
            m_cardInfo = card;

            //各値のセット
            cardFrame.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(m_cardInfo.cardId));//カード画像のセット
            // nameText may be left unassigned, in which case the name is skipped here and in
            // GetAllText.
            if (nameText != null)
            {
                nameText.SetInputText(m_cardInfo.cardName);//名前のセット
            }
            levelText.text = m_cardInfo.level.ToString();//レベルのセット
            // Soul is shown as current over maximum, e.g. soul 3 and maxSoul 5 give "3/5".
            soulText.text = m_cardInfo.soul.ToString() + "/" + m_cardInfo.maxSoul.ToString();//ソウルのセット

            //各アイコンのセット
            SetJobIcon();
            // SetJobIcon just above stores m_jobIcon, which GetAllImage later reads.
            SetGeneration();
            raceIcon.ChangeTexture(m_cardInfo.tribe.ToString());

            // The text shows the total after the gain: exp 120 plus a gain of 50 with nextExp 300
            // reads "170/300".
            expText.text = (m_cardInfo.exp + exp).ToString() + "/" + m_cardInfo.nextExp.ToString();//経験値テキストのセット
            // The gauge measures progress within the current level, with both values offset by
            // startExp. With startExp 100, exp 120 and nextExp 300 the gauge gets 20 of 200.
            expGauge.SetExpInfo(m_cardInfo.exp - m_cardInfo.startExp, m_cardInfo.nextExp - m_cardInfo.startExp);//経験値ゲージのセット
            // The preview gauge adds the gain to the same offset, so a gain of 50 gives 70 of 200.
            // A gain past nextExp is passed on unclamped, so the first value can exceed the
            // second.
            expGauge.SetSimulateExpInfo(exp + m_cardInfo.exp - m_cardInfo.startExp, m_cardInfo.nextExp - m_cardInfo.startExp);//推定経験値ゲージのセット

        }

        /// <summary>
        /// すべてのImageを返却する
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<Image> GetAllImage()
        {
            // The list is built fresh on each call from the current children, so it reflects
            // whichever icons exist at that moment.
            System.Collections.Generic.List<Image> retImage = new System.Collections.Generic.List<Image>();
            // カードフレーム
            retImage.Add(cardFrame);
            // 世代
            foreach (Transform n in geneartionIconBase.transform)
            {
                // Generation children without an Image are skipped.
                var image = n.GetComponent<Image>();
                if(image != null)
                {
                    retImage.Add(image);
                }
            }
            // ジョブ
            // 1次の場合は孫にImage
            if (m_cardInfo.jobRank == 1)
            {
                // For a rank 1 job the Images sit on the basic icon's children, one level below
                // m_jobIcon, so those are collected. For other ranks the senior icon's own Image
                // is taken instead.
                foreach (Transform n in m_jobIcon.transform)
                {
                    retImage.Add(n.GetComponent<Image>());
                }
            }
            else
            {
                retImage.Add(m_jobIcon.GetComponent<Image>());
            }
            // The race icon and the experience gauge are not part of this list.
            return retImage;
        }

        /// <summary>
        /// すべてのTextを返却する
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<Text> GetAllText()
        {
            // Level and soul values and their labels are always returned; the experience text is
            // not.
            System.Collections.Generic.List<Text> retImage = new System.Collections.Generic.List<Text>();
            // レベル、ソウル
            retImage.Add(levelText);
            retImage.Add(soulText);
            // ラベル
            retImage.Add(levelLabel);
            retImage.Add(soulLabel);
            // 名前テキスト
            if (nameText != null)
            {
                // Text components are read from the name object's direct children, skipping any
                // child without one. A Text on the name object itself is not included.
                foreach (Transform n in nameText.transform)
                {
                    var image = n.gameObject.GetComponent<Text>();
                    if( image != null)
                    {
                        retImage.Add(image);
                    }
                }
            }
            return retImage;
        }

        /// <summary>
        /// 世代のセット
        /// </summary>
        private void SetGeneration()
        {
            // Previous generation icons are destroyed first. Destroy completes at the end of the
            // frame, so a GetAllImage call in the same frame as a repeat Setup still sees the old
            // child.
            foreach (Transform n in geneartionIconBase.transform)
            {
                Destroy(n.gameObject);
            }

            // After SetParent, local position and scale are reset so the icon sits centered at
            // scale 1.
            GenerationIcon generationIcon = Instantiate(geneartionIconPrefab);
            generationIcon.transform.SetParent(geneartionIconBase.transform);
            generationIcon.transform.localPosition = Vector3.zero;
            generationIcon.transform.localScale = Vector3.one;

            generationIcon.ChangeTexture(m_cardInfo.generation.ToString());
        }

        /// <summary>
        /// ジョブアイコンのセット
        /// </summary>
        private void SetJobIcon()
        {
            // Existing job icons are cleared before at most one new icon is chosen by jobRank.
            foreach (Transform n in jobIconBase.transform)
            {
                Destroy(n.gameObject);
            }

            //1次ジョブだった場合
            if (m_cardInfo.jobRank == 1)
            {
                // Rank 1 creates the basic icon at scale 1. law is checked before chaos, so at
                // most one count is shown, and none when both are zero or less.
                JobBasisIcon jobIcon = Instantiate(jobBasisIconPrefab);
                jobIcon.transform.SetParent(jobIconBase.transform);
                jobIcon.transform.localPosition = Vector3.zero;
                jobIcon.transform.localScale = Vector3.one;

                jobIcon.ChangeTexture(m_cardInfo.jobId.ToString());

                //法か混沌かで処理を変更
                if (m_cardInfo.law > 0)
                {
                    jobIcon.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
                }
                else if (m_cardInfo.chaos > 0)
                {
                    jobIcon.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
                }

                // m_jobIcon keeps the created GameObject so GetAllImage can reach its Images.
                m_jobIcon = jobIcon.gameObject;
            }
            //上級ジョブだった場合
            else if (m_cardInfo.jobRank == 2)
            {
                // Rank 2 chooses holy when law is positive, else dark when chaos is positive. If
                // neither is positive, or jobRank is neither 1 nor 2, no icon is built and
                // m_jobIcon is left unchanged.
                if (m_cardInfo.law > 0)
                {
                    JobSeniorHolyIcon jobHolyIcon = Instantiate(jobSeniorHolyIconPrefab);
                    jobHolyIcon.transform.SetParent(jobIconBase.transform);
                    jobHolyIcon.transform.localPosition = Vector3.zero;
                    jobHolyIcon.transform.localScale = Vector3.one;

                    jobHolyIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                    m_jobIcon = jobHolyIcon.gameObject;
                }
                else if (m_cardInfo.chaos > 0)
                {
                    JobSeniorDarkIcon jobDarkIcon = Instantiate(jobSeniorDarkIconPrefab);
                    jobDarkIcon.transform.SetParent(jobIconBase.transform);
                    jobDarkIcon.transform.localPosition = Vector3.zero;
                    jobDarkIcon.transform.localScale = Vector3.one;

                    jobDarkIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                    m_jobIcon = jobDarkIcon.gameObject;
                }
            }


        }

    }
}
