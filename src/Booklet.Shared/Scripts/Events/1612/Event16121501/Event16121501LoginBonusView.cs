/*
 * Opens the event's login bonus screen by taking the special bonus list from the EventViewContext,
 * setting lineIconCount to five, and then running the base class's Initialized coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class Event16121501LoginBonusView : LoginBonusSpecialBaseView
    {
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<EventViewContext>();

            m_specialBonusList = context.specialBonusList;
            lineIconCount = Constants.LineIconCount;
            // ボタンの初期化
            yield return Initialized();
            yield break;
        }

        private static class Constants
        {
            public const int LineIconCount = 5;
        }
    }
}
