/*
 * Event page with three buttons: the description button opens Event16090101DescriptionView as a
 * modal, the paradise button switches to QuestView with a preset selection memory, and the close
 * button removes this page. All wiring happens once, when the view loads, through UniRx click
 * subscriptions.
 */
using Quavibex.Commands;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Quavibex
{
    /// <summary>
    /// 祭事ページ
    /// </summary>
    public class Event16090101MainPageView : ViewBase
    {
        public class Context : ViewContext
        {
            public Context() { }
        }

        /// <summary>
        /// 祭事説明ボタン
        /// </summary>
        [SerializeField]
        Button descriptionButton;

        /// <summary>
        /// 楽園ページボタン
        /// </summary>
        [SerializeField]
        Button paradiseButton;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [SerializeField]
        Button closeButton;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <returns></returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Initialized only subscribes the buttons, so the load coroutine ends after one step.
            Initialized();
            yield break;
        }


        /// <summary>
        /// 初期化
        /// </summary>
        void Initialized()
        {
            // 説明ボタン
            descriptionButton.OnClickAsObservable().Subscribe( _ =>
            {
                OnDescriptionButton();
            } );

            // 楽園ボタン
            paradiseButton.OnClickAsObservable().Subscribe( _ =>
            {
                OnParadiseButton();
            } );

            // 閉じるボタン
            closeButton.OnClickAsObservable().Subscribe( _ =>
            {
                OnClickCloseButton();
            } );
        }

        /// <summary>
        /// 説明ボタン押下
        /// </summary>
        void OnDescriptionButton()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16090101DescriptionView.Context());
        }

        /// <summary>
        /// 楽園ボタン押下
        /// </summary>
        private void OnParadiseButton()
        {
            // The selection is fixed: every click sends the same memory values, with questId left
            // null.
            QuestView.SelectMemory memory = new QuestView.SelectMemory();

            memory.partId = "3";
            memory.questId = null;
            memory.selectIdType = 2;
            memory.tabId = 2;

            QuestView.Context context = new QuestView.Context();

            context.memory = memory;

            // ChangeView is used here, whereas the description screen opens through AddModalView.
            SingletonComponent<ViewService>.Instance.ChangeView(context);
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        void OnClickCloseButton()
        {
            RemoveSelf();
        }
    }
}
