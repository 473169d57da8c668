/*
 * A modal that can only close itself: on load it subscribes the close button and finishes
 * immediately.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// イベント 企画16 説明２
    /// </summary>
    public class Event16112401Description2View : ViewBase
    {
        //----------------------------变数----------------------------
        /// <summary> 閉じるボタン </summary>
        [SerializeField]
        private Button closeButton;
        
        
        //----------------------------函式----------------------------
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Wiring happens synchronously, so the view is interactive as soon as loading ends.
            Initialized();
            
            yield break;
        }
        
        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialized()
        {
            // Each click removes this view. No other state is touched.
            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickCloseButton();
                
            });
        }

        /// <summary>
        /// 閉じるボタン押下時の処理
        /// </summary>
        private void OnClickCloseButton()
        {
            // Removes this view from the view stack.
            RemoveSelf();
        }
        
        
        //----------------------------类----------------------------
        public class Context : ViewContext { }
    }
}
