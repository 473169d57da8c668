/*
 * A minimal event page whose only control is a close button that removes the page. Loading
 * finishes immediately after the button is wired.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// イベント 御統珠争奪戦節分プレイ中
    /// </summary>
    public class Event16111702MainPageView : ViewBase
    {
        //----------------------------变数----------------------------
        /// <summary> 閉じるボタン </summary>
        [SerializeField]
        private Button closeButton;
        
        
        //----------------------------函式----------------------------
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Subscribes synchronously, so the view is usable as soon as loading ends.
            Initialized();
            
            yield break;
        }
        
        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialized()
        {
            // Every click forwards to OnClickCloseButton.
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
            // Removes this page from the view stack.
            RemoveSelf();
        }
        
        
        //----------------------------类----------------------------
        public class Context : ViewContext { }
    }
}
