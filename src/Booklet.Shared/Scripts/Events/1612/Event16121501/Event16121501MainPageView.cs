/*
 * Event main page: on load it asks the server through RpcService whether the quest period is open
 * and shows an end-of-quest background when it is not, then wires four buttons. The description
 * and shop buttons stack modal views over this page, the quest button replaces the current view
 * with a QuestView preset to a fixed part and tab, and the close button removes this page.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class Event16121501MainPageView : ViewBase
    {
        [SerializeField]
        private Button descriptionButton;
        [SerializeField]
        private Button shopButton;
        [SerializeField]
        private Button questButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private GameObject questEndBg;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var responce = rpc.ObtainResponse();
            // The coroutine waits here until the call has filled the response, so questEndBg and
            // the buttons are set up only after the reply arrives.
            yield return rpc.CallWait(Commands.Event16121501.IsQuestPeriod(), responce);

            // A missing is_period key counts as false, which shows the end-of-quest background.
            var isPeriod = responce.result.dictionary.GetValue("is_period", false);

            questEndBg.SetActive(!isPeriod);

            Initialized();
            yield break;
        }

        private void Initialized()
        {
            descriptionButton.OnClickAsObservable().Subscribe(_ => OnDescriptionButton());
            shopButton.OnClickAsObservable().Subscribe(_ => OnShopButton());
            questButton.OnClickAsObservable().Subscribe(_ => OnQuestButton());
            closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
        }

        private void OnDescriptionButton()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16121501DescriptionView.Context());
        }

        private void OnShopButton()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16121501ShopView.Context());
        }
        
        private void OnQuestButton()
        {
            var memory = new QuestView.SelectMemory
            {
                partId = "3",
                questId = null,
                selectIdType = 0,
                tabId = 2
            };

            var context = new QuestView.Context
            {
                memory = memory
            };
            SingletonComponent<ViewService>.Instance.ChangeView(context, null);
        }

        private void OnClickCloseButton()
        {
            RemoveSelf();
        }
    }
}
