/*
 * Base pop-up that holds decision, buy and close buttons for subclasses. The click hooks are empty
 * virtuals, except close, which removes the view. Nothing here subscribes the buttons, so
 * subclasses must wire them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class FacilityPurchasePopUpBase : ViewBase
    {
        #region field attribute
        [SerializeField]
        protected Button decisionButton = null;
        [SerializeField]
        protected Button buyButton = null;
        [SerializeField]
        protected Button closeButton = null;
        #endregion



        #region private method
        protected virtual void OnDecisionClick()
        {

        }
        protected virtual void OnBuyClick()
        {

        }
        protected virtual void OnCloseClick()
        {
            this.RemoveSelf();
        }
        protected virtual void OnClickBuyPopUpCloseButton()
        {

        }
        #endregion
    }
}
