/*
 * Loads the event's login bonus view. It copies the special bonus list from the EventViewContext
 * into the base class, sets lineIconCount, and then runs the base Initialized coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class Event16092901LoginBonusView : LoginBonusSpecialBaseView
    {
        #region ViewControllerMethods

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<EventViewContext>();
            m_specialBonusList = context.specialBonusList;
            lineIconCount = Constants.LineIconCount;
            yield return Initialized();
        }

        #endregion


        #region Other

        private static class Constants
        {
            /// <summary>
            /// Assigned to lineIconCount on every load.
            /// </summary>
            public const int LineIconCount = 5;
        }

        #endregion
    }
}
