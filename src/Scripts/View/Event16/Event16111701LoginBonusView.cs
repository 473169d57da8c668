/*
 * A login bonus view that supplies its settings to LoginBonusSpecialBaseView. It reads the context
 * and bonus list, sets lineIconCount to 7, then runs the base Initialized coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Quavibex
{
    public class Event16111701LoginBonusView : LoginBonusSpecialBaseView
    {
        private static class Constants
        {
            /// <summary> ラインインデックスの最大数 </summary>
            public const int LineIconCount = 7;
        }


        //----------------------------函式----------------------------
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The fields must be set before Initialized runs.
            context = viewLoadEvent.GetContext<EventViewContext>();
            m_specialBonusList = context.specialBonusList;
            lineIconCount = Constants.LineIconCount;

            yield return Initialized();
        }
    }
}
