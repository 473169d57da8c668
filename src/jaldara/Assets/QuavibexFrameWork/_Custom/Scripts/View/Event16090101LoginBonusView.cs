/*
 * Event login bonus view that reuses LoginBonusSpecialBaseView; it sets the context, the bonus
 * list and a row width of five icons, then runs the base Initialized coroutine.
 */
using Quavibex.Commands;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// ログインボーナス(祭事)View
    /// </summary>
    public class Event16090101LoginBonusView : LoginBonusSpecialBaseView
    {

        private static class Constants
        {
            /// <summary>
            /// ライン上に並べるアイテム数
            /// </summary>
            public const int LineIconCount = 5;
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<EventViewContext>();
            m_specialBonusList = this.context.specialBonusList;
            this.lineIconCount = Constants.LineIconCount;
            // Yielding the enumerator runs Initialized as a nested coroutine after the fields
            // above are assigned.
            yield return Initialized();
        }
    }
}
