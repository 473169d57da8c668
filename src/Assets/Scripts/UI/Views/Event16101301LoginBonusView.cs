/*
 * Login bonus screen for this event built on LoginBonusSpecialBaseView. It supplies the context's
 * special bonus list and a fixed icon count per line, then runs the base initialization.
 */
namespace Quavibex
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;


    public class Event16101301LoginBonusView : LoginBonusSpecialBaseView
    {
        private static class Constants
        {
            /// <summary>
            /// Seven icons per line, handed to the base view through lineIconCount.
            /// </summary>
            public const int LineIconCount = 7;
        }


        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<EventViewContext>();
            this.m_specialBonusList = context.specialBonusList;
            this.lineIconCount = Constants.LineIconCount;
            // The context, bonus list and icon count are assigned before the base Initialized
            // coroutine is awaited, so they are in place when it runs.
            yield return this.Initialized();
        }
    }
}
