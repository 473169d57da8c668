/*
 * A modal that can only close itself: its close button removes the view, and loading ends
 * immediately.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// イベント 御統珠争奪戦説明
    /// </summary>
    public class Event16111701DescriptionView : ViewBase
    {
        //----------------------------变数----------------------------
        /// <summary> 閉じるボタン </summary>
        [SerializeField]
        private Button closeButton;
        
        
        //----------------------------函式----------------------------
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // A single subscription, made synchronously on load.
            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                RemoveSelf();

            });
            
            yield break;
        }

        
        //----------------------------类----------------------------
        public class Context : ViewContext { }
    }
}
