/*
 * Main page of the event. On load it asks the server whether the quest period is open, shows the
 * quest-end background if not, and then wires five buttons. Three buttons open modal views (two
 * description pages and the event shop), the quest button switches to QuestView with a preset
 * selection, and close removes this page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UniRx;

namespace Quavibex
{
    public class Event16092901MainPageView : ViewBase
    {
        #region SerializeField

        /// <summary>遊び方ボタン</summary>
        [SerializeField]
        private Button description1Button;

        /// <summary>スキル説明ボタン</summary>
        [SerializeField]
        private Button description2Button;

        /// <summary>限定ショップボタン</summary>
        [SerializeField]
        private Button shopButton;

        /// <summary>クエストボタン</summary>
        [SerializeField]
        private Button questButton;

        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private Button closeButton;

        /// <summary>クエスト終了背景</summary>
        [SerializeField]
        private GameObject questEndBg;

        #endregion


        #region ViewControllerMethods

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var responce = rpc.ObtainResponse();

            // The coroutine suspends until the RPC fills responce, so everything below reads a
            // completed result.
            yield return rpc.CallWait(Quavibex.Commands.Event16092901.IsQuestPeriod(), responce);

            // A missing "is_period" key reads as false, which shows the quest-end background.
            var isPeriod = responce.result.dictionary.GetValue("is_period", false);
            questEndBg.SetActive(!isPeriod);

            // Buttons are subscribed only after the response arrives, so clicks during the wait
            // are not handled.
            Initialized();
            yield break;
        }

        #endregion


        #region Methods

        private void Initialized()
        {
            description1Button.OnClickAsObservable().Subscribe(_ => OnDescription1Button());
            description2Button.OnClickAsObservable().Subscribe(_ => OnDescription2Button());
            shopButton.OnClickAsObservable().Subscribe(_ => OnShopButton());
            questButton.OnClickAsObservable().Subscribe(_ => OnQuestButton());
            closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
        }

        /// <summary>
        /// 遊び方ボタンクリック処理
        /// </summary>
        private void OnDescription1Button()
        {
            // Each click builds a new Context, so repeated clicks each request a new modal.
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16092901Description1View.Context());
        }

        /// <summary>
        /// スキル説明ボタンクリック処理
        /// </summary>
        private void OnDescription2Button()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16092901Description2View.Context());
        }

        /// <summary>
        /// 限定ショップボタンクリック処理
        /// </summary>
        private void OnShopButton()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new EventShopView.Context());
        }

        /// <summary>
        /// クエストボタンクリック処理
        /// </summary>
        private void OnQuestButton()
        {
            // ChangeView is used here rather than AddModalView; the SelectMemory values are passed
            // as they stand, with questId left null.
            SingletonComponent<ViewService>.Instance.ChangeView(new QuestView.Context()
            {
                memory = new QuestView.SelectMemory()
                {
                    partId = "11",
                    questId = null,
                    selectIdType = 2,
                    tabId = 2
                }
            }, null);
        }

        /// <summary>
        /// 閉じるボタンクリック処理
        /// </summary>
        private void OnClickCloseButton()
        {
            // Only removes this view; no callback is run.
            RemoveSelf();
        }

        #endregion
    }
}
