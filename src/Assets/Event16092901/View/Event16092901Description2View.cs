/*
 * Shows a modal with a close button; closing removes the view and then runs the optional callback
 * passed in its Context.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UniRx;

namespace Quavibex
{
    public class Event16092901Description2View : ViewBase
    {
        #region SerializeField

        [SerializeField]
        private Button closeButton;

        #endregion


        #region Field

        private Context context;

        #endregion

        #region ViewControllerMethods

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            Initialized();
            yield break;
        }

        #endregion

        #region Mthods

        private void Initialized()
        {
            closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
        }

        private void OnClickCloseButton()
        {
            // Removal comes first, even when no callback is set, so closing never depends on the
            // caller supplying one.
            RemoveSelf();
            if (context.onCloseEvent == null)
            {
                return;
            }
            context.onCloseEvent();
        }

        #endregion

        #region Context

        public class Context : ViewContext
        {
            /// <summary>
            /// Optional; left null, clicking close only removes the view. Its type is the
            /// OnCloseEvent delegate nested in FacilityBuildingLvUpMagicPopUp.
            /// </summary>
            public FacilityBuildingLvUpMagicPopUp.OnCloseEvent onCloseEvent;
        }

        public delegate void OnCloseEvent();

        #endregion
    }
}
