/*
 * An event page with four buttons, wired once on load. The quest button replaces the current view
 * with the quest screen, using a preset selection memory. The close button removes this page. The
 * two description buttons each stack their own modal explanation view on top, leaving this page in
 * place underneath. Loading finishes at once, because there is no data to fetch.
 */
using System.Collections;
using LWF;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// イベント 企画16 プレイ中
    /// </summary>
    public class Event16112401MainPageView : ViewBase
    {
        //----------------------------变数----------------------------
        /// <summary> 閉じるボタン </summary>
        [SerializeField]
        private Button closeButton;
        
        /// <summary> クエストボタン </summary>
        [SerializeField]
        private Button questButton;
        
        /// <summary> 説明1ボタン </summary>
        [SerializeField]
        private Button description1Button;
        
        /// <summary> 説明2ボタン </summary>
        [SerializeField]
        private Button description2Button;

        
        //----------------------------函式----------------------------
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // All subscriptions are made synchronously, before the coroutine ends.
            Initialized();
            
            yield break;
        }
        
        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialized()
        {
            // Each button forwards to its own handler method. None of them are gated, so clicks
            // are accepted as soon as the page loads.
            questButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickQuestButton();

            });
            
            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickCloseButton();
                
            });
            
            description1Button.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickDescription1Button();
                
            });
            
            description2Button.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickDescription2Button();
                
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
        /// クエストボタン押下時の処理
        /// </summary>
        private void OnClickQuestButton()
        {
            // The selection memory preselects part "3" on tab 2 with no quest picked. ChangeView
            // replaces this page rather than stacking on it.
            var viewContext = new QuestView.Context
            {
                memory = new QuestView.SelectMemory
                {
                    partId = "3",
                    questId = null,
                    selectIdType = 0,
                    tabId = 2
                }
            };
            SingletonComponent<ViewService>.Instance.ChangeView(viewContext);
        }
        
        /// <summary>
        /// 説明1ボタンの処理
        /// </summary>
        private void OnClickDescription1Button()
        {
            // AddModalView stacks the explanation on top of this page. Closing it returns here.
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16112401Description1View.Context());
        }
        
        /// <summary>
        /// 説明2ボタンの処理
        /// </summary>
        private void OnClickDescription2Button()
        {
            // Opens the second explanation as a modal in the same way.
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16112401Description2View.Context());
        }

        //----------------------------类----------------------------
        public class Context : ViewContext { }
    }
}
