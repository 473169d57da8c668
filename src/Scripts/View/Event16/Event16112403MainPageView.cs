/*
 * An event page with two buttons. The close button removes the page. The description button stacks
 * the Event16112401Description1View modal on top, reusing that event's first explanation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// イベント 企画16-1(狭間ノ蟲)プレイ中
    /// </summary>
    public class Event16112403MainPageView : ViewBase
    {
        //----------------------------变数----------------------------
        /// <summary> 閉じるボタン </summary>
        [SerializeField]
        private Button closeButton;
        
        /// <summary> 説明ボタン </summary>
        [SerializeField]
        private Button descriptionButton;
        
        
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
            // Each click forwards to its handler.
            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickCloseButton();

            });
            
            descriptionButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickDescriptionButton();
                
            });
        }

        /// <summary>
        /// 閉じるボタン押下時の処理
        /// </summary>
        private void OnClickCloseButton()
        {
            RemoveSelf();
        }
        
        /// <summary>
        /// 説明ボタン押下時の処理
        /// </summary>
        private void OnClickDescriptionButton()
        {
            // Opens the shared modal explanation over this page. Closing it returns here.
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16112401Description1View.Context());
        }
        

        //----------------------------类----------------------------
        public class Context : ViewContext { }
    }
}
