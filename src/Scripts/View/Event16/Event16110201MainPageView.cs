/*
 * An event page that starts an LWF animation player and wires two buttons on load. The quest
 * button replaces this page with the quest view, selecting part "0" on tab 0. The close button
 * removes the page.
 */
using System.Collections;
using LWF;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// イベント 桔梗×光秀プレイ中
    /// </summary>
    public class Event16110201MainPageView : ViewBase
    {
        //----------------------------变数----------------------------
        /// <summary> 閉じるボタン </summary>
        [SerializeField]
        private Button closeButton;
        
        /// <summary> クエストボタン </summary>
        [SerializeField]
        private Button questButton;
        
        /// <summary> かあくんLWF </summary>
        [SerializeField]
        private UILWFPlayer kaakunLwf;

        //----------------------------函式----------------------------
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            Initialized();
            
            yield break;
        }
        
        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialized()
        {
            // The animation is loaded before the buttons are wired, all within the same
            // synchronous call.
            kaakunLwf.Load();
            
            questButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClickQuestButton();

            });
            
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
            RemoveSelf();
        }
        
        /// <summary>
        /// クエストボタン押下時の処理
        /// </summary>
        private void OnClickQuestButton()
        {
            // ChangeView replaces this page with the quest view, using a preset memory with no
            // quest selected.
            var viewContext = new QuestView.Context
            {
                memory = new QuestView.SelectMemory
                {
                    partId = "0",
                    questId = null,
                    selectIdType = 0,
                    tabId = 0
                }
            };
            SingletonComponent<ViewService>.Instance.ChangeView(viewContext);
        }

        //----------------------------类----------------------------
        public class Context : ViewContext { }
    }
}
