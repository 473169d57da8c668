/*
 * Shows the help tip for each facility present in a FacilityInfo. Each of the six tip objects is
 * active exactly when its matching facility field is non-null, so calling this again with new info
 * updates all six.
 */
using Quavibex.Models;
using UnityEngine;

namespace Quavibex
{
    public class FacilityHelpImage : MonoBehaviour
    {
        #region field attribute
        [SerializeField]
        GameObject worshipTip;
        [SerializeField]
        GameObject pavilionTip;
        [SerializeField]
        GameObject historyTip;
        [SerializeField]
        GameObject smithyTip;
        [SerializeField]
        GameObject strategyTip;
        [SerializeField]
        GameObject gardenTip;
        #endregion



        #region public method
        /// <summary>
        /// A null facilityInfo throws at the first field read.
        /// </summary>
        public void SetFacilityInfo(FacilityInfo facilityInfo)
        {
            this.pavilionTip.SetActive(facilityInfo.pavilion != null);
            this.gardenTip.SetActive(facilityInfo.garden != null);
            this.smithyTip.SetActive(facilityInfo.smithy != null);
            this.strategyTip.SetActive(facilityInfo.strategy != null);
            this.historyTip.SetActive(facilityInfo.history != null);
            this.worshipTip.SetActive(facilityInfo.worship != null);
        }
        #endregion
    }
}
