/*
 * Shows a card's name, trust gauge, tribe info and job icon on a gift screen. Awake clears the
 * reward text and starts loading an LWF movie. Setup stores the card, turns the LWF player on or
 * off by whether law or chaos is at its maximum, fills the trust gauge and tribe icon, and then
 * rebuilds the job icon. SetupTrust refreshes only the gauge.
 */
using LWF;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class CardGiftInfoPanel : MonoBehaviour
    {
        [SerializeField] private Text nameText;

        [SerializeField] private GameObject jobIconBase;

        [SerializeField] private JobSeniorHolyIcon jobSeniorHolyIconPrefab;

        [SerializeField] private JobSeniorDarkIcon jobSeniorDarkIconPrefab;

        [SerializeField] private JobBasisIcon jobBasisIconPrefab;

        [SerializeField] private TrustGuage trustGuage;

        [SerializeField] private TribeSetIcon tribeSetIcon;

        [SerializeField] private Text rewardText;

        [SerializeField] private UILWFPlayer jobIconVeyLwf;

        /// <summary>
        /// Stored by Setup and read by SetJobIcon, so SetJobIcon depends on Setup having run first.
        /// </summary>
        private Card m_cardInfo;

        void Awake()
        {
            rewardText.text = string.Empty;
            jobIconVeyLwf.Load(OnLoadJobIconLwf);
        }


        public void Setup(Card card)
        {
            m_cardInfo = card;

            nameText.text = card.cardName;
            // The LWF player shows when either alignment value has reached its maximum.
            if(m_cardInfo.law == m_cardInfo.maxLaw || m_cardInfo.chaos == m_cardInfo.maxChaos)
            {
                this.jobIconVeyLwf.gameObject.SetActive(true);
            }
            else
            {
                this.jobIconVeyLwf.gameObject.SetActive(false);
            }

            this.trustGuage.gameObject.SetActive(true);
            this.tribeSetIcon.gameObject.SetActive(true);

            // The gauge gets progress within the current trust level, not the total. For example,
            // trustExp 150, startTrustExp 100 and nextTrustExp 200 give 50 of 100.
            this.trustGuage.SetTrustInfo(
                m_cardInfo.trustLevel,
                m_cardInfo.trustExp - m_cardInfo.startTrustExp,
                m_cardInfo.nextTrustExp - m_cardInfo.startTrustExp);

            // Each tribe value is passed as its string form.
            this.tribeSetIcon.SetTribeInfo(
                m_cardInfo.tribe.ToString(),
                m_cardInfo.parentTribe1.ToString(),
                m_cardInfo.parentTribe2.ToString(),
                m_cardInfo.generation.ToString());

            this.SetJobIcon();
        }


        /// <summary>
        /// Updates only the gauge with the same within-level figures, and uses the given card
        /// rather than the stored one.
        /// </summary>
        public void SetupTrust(Card card)
        {
            this.trustGuage.SetTrustInfo(
                card.trustLevel,
                card.trustExp - card.startTrustExp,
                card.nextTrustExp - card.startTrustExp);
        }

        private void SetJobIcon()
        {
            // Old icons are queued for destruction so repeated Setup calls do not stack icons.
            // Unity destroys them at the end of the frame.
            foreach (Transform child in jobIconBase.transform)
            {
                Destroy(child.gameObject);
            }

            // Rank 1 always gets the basis icon. Law is checked before chaos, and when both are 0
            // no number is set.
            if (m_cardInfo.jobRank == 1)
            {
                JobBasisIcon jobBasisIcon = Instantiate<JobBasisIcon>(jobBasisIconPrefab);
                // SetParent keeps world position here, so the local position and scale are reset
                // right after.
                jobBasisIcon.transform.SetParent(jobIconBase.transform);
                jobBasisIcon.transform.localPosition = Vector3.zero;
                jobBasisIcon.transform.localScale = Vector3.one;
                jobBasisIcon.ChangeTexture(m_cardInfo.jobId.ToString());

                if (0 < m_cardInfo.law)
                    jobBasisIcon.SetHolyNum(m_cardInfo.law , m_cardInfo.maxLaw);
                else if (0 < m_cardInfo.chaos)
                    jobBasisIcon.SetDarkNum(m_cardInfo.chaos , m_cardInfo.maxChaos);
            }
            else if (m_cardInfo.jobRank == 2)
            {
                if (0 < m_cardInfo.law)
                {
                    JobSeniorHolyIcon jobSeniorHolyIcon = Instantiate<JobSeniorHolyIcon>(jobSeniorHolyIconPrefab);
                    jobSeniorHolyIcon.transform.SetParent(jobIconBase.transform);
                    jobSeniorHolyIcon.transform.localPosition = Vector3.zero;
                    jobSeniorHolyIcon.transform.localScale = Vector3.one;
                    jobSeniorHolyIcon.ChangeTexture(m_cardInfo.jobId.ToString());

                }
                else if (0 < m_cardInfo.chaos)
                {
                    JobSeniorDarkIcon jobSeniorDarkIcon = Instantiate<JobSeniorDarkIcon>(jobSeniorDarkIconPrefab);
                    jobSeniorDarkIcon.transform.SetParent(jobIconBase.transform);
                    jobSeniorDarkIcon.transform.localPosition = Vector3.zero;
                    jobSeniorDarkIcon.transform.localScale = Vector3.one;
                    jobSeniorDarkIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                }
            }
        }
        
        ///<summary>
        /// ジョブランクのLWF読み込み完了でアクティブオンオフ処理
        ///</summary>
        private void OnLoadJobIconLwf(Movie movieObj)
        {
            this.jobIconVeyLwf.gameObject.SetActive(false);
        }
    }
}
