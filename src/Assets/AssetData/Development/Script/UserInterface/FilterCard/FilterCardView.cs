/*
 * Declares what a card filter window is opened with: a close callback that reports a FilterCard
 * type, a window type and the filter in effect at opening.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

namespace Quavibex
{
    using Models = Quavibex.Models;

    public class FilterCardView : ViewBase
    {
        public delegate void OnCloseWindow(FilterCard.eFilterType type);

        public enum eWindowType
        {
            TypeNormal,//通常.
            /// <summary>
            /// The explicit 1 matches implicit numbering, so TypeNormal is 0 and is the Context
            /// default.
            /// </summary>
            TypeFacility = 1,//施設拡大.

            // 鬼退治.
            TypeOniwaban,

            // パビリオンのスキル強化
            TypePavilion ,
        }

        /// <summary>
        ///  Context.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCloseWindow closeWindow = null;

            public eWindowType windowType;


            public FilterCard.eFilterType filterType;
        }
    }
}
