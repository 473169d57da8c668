/*
 * Description screen opened as a modal from Event16090101MainPageView; loading only subscribes the
 * close button, and a click on it removes this view.
 */
using Quavibex.Commands;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 祭事ページ説明画面
    /// </summary>
    public class Event16090101DescriptionView : ViewBase
    {
        public class Context : ViewContext
        {
            public Context() { }
        }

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
            // Initialized only subscribes the button, so the load coroutine ends after one step.
            Initialized();
            yield break;
        }


        /// <summary>
        /// 初期化
        /// </summary>
        void Initialized()
        {
            // The UniRx click stream fires on every click, and each click calls RemoveSelf through
            // OnClickCloseButton.
            closeButton.OnClickAsObservable().Subscribe( _ =>
            {
                OnClickCloseButton();
            } );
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
