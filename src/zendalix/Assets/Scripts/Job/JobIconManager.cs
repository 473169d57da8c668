/*
 * Shows the job icon for a Card. Rank 1 uses the basis icon with a law or chaos count, rank 2 uses
 * one of two senior icons chosen by job type, and any other rank changes nothing.
 */
using Quavibex.Models;

using UnityEngine;

namespace Quavibex
{
    public class JobIconManager : MonoBehaviour
    {
        [SerializeField]
        private JobBasisIcon jobIconBasis = null;
        [SerializeField]
        private JobSeniorHolyIcon jobIconSeniorHoly = null;
        [SerializeField]
        private JobSeniorDarkIcon jobIconSeniorDark = null;

        public void Setup(Card card)
        {
            var jobId = card.jobId;
            var jobRankId = card.jobRank;
            var jobType = card.jobType;
            // A positive law value picks the law side and its values; otherwise chaos is used,
            // including when both are zero.
            var attribute = 0L < card.law ? card.law : card.chaos;
            var maxAttribute = 0L < card.law ? card.maxLaw : card.maxChaos;
            var side = 0L < card.law ? "law" : "chaos";

            switch (jobRankId)
            {
                case 1:
                    this.ActivateBasis(jobId, jobType, attribute, maxAttribute, side);
                    break;
                case 2:
                    this.ActivateSenior(jobId, jobType);
                    break;
            }
        }

        private void ActivateBasis(long jobId, long jobType, long attribute, long maxAttribute, string side)
        {
            this.jobIconBasis.ChangeTexture(jobId.ToString());
            switch (side)
            {
                case "law":
                    this.jobIconBasis.SetHolyNum(attribute, maxAttribute);
                    break;
                case "chaos":
                    this.jobIconBasis.SetDarkNum(attribute, maxAttribute);
                    break;
            }
            // The basis icon is visible only for job type 1, but its texture and count are updated
            // either way.
            this.jobIconBasis.gameObject.SetActive(jobType == 1L);
            this.jobIconSeniorHoly.gameObject.SetActive(false);
            this.jobIconSeniorDark.gameObject.SetActive(false);
        }

        private void ActivateSenior(long jobId, long jobType)
        {
            this.jobIconBasis.gameObject.SetActive(false);
            // Both senior icons get the texture; type 2 shows only holy, type 3 only dark, and any
            // other type hides both.
            this.jobIconSeniorHoly.ChangeTexture(jobId.ToString());
            this.jobIconSeniorDark.ChangeTexture(jobId.ToString());
            this.jobIconSeniorHoly.gameObject.SetActive(jobType == 2L); // LAW側ジョブ
            this.jobIconSeniorDark.gameObject.SetActive(jobType == 3L); // CHAOS側ジョブ
        }
    }
}
