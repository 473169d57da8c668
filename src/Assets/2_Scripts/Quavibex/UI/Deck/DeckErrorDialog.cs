/*
 * Shows a modal warning that departure is refused because the item or equipment limit is reached,
 * with the message picked by the dialog type in the view context. On load it reads the context,
 * wires the home and close buttons and fills the warning text. Close removes the dialog and then
 * calls the caller's callback if one was given; home switches straight to the home view without
 * calling it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// デッキ編成エラー通知View
    /// </summary>
    public class DeckErrorDialog : ViewBase
    {
        /// <summary>ホームボタン</summary>
        [SerializeField]
        private Button homeButton;

        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private Button closeButton;

        /// <summary>警告文</summary>
        [SerializeField]
        private Text warningText;

        /// <summary>コンテキスト</summary>
        private Context context;
        /// <summary>
        /// Copied from the context at load and read by Setup.
        /// </summary>
        private eDialogType dialogType;

        /// <summary>
        ///  コンテキスト
        /// </summary>
        public class Context : ViewContext
        {
            /// <summary>閉じるボタンが押された際のイベント</summary>
            public OnCloseEvent onCloseEvent;
            /// <summary>
            /// When left unset, this is LimitItem, the enum's first member.
            /// </summary>
            public eDialogType dialogType;
        }

        public delegate void OnCloseEvent();

        public enum eDialogType
        {
            LimitItem, //道具の所持数上限
            LimitEquipment, //装備品の所持数上限
        }

        /// <summary>ロード処理完了時の処理</summary>
        /// <param name="viewLoadEvent">ビューのロードイベント情報</param>
        /// <returns> コルーチン </returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The context is read before Setup, because Setup switches on the copied dialog type.
            context = viewLoadEvent.GetContext<Context>();
            dialogType = context.dialogType;

            // ホームボタンの登録
            homeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnHomeClick();
            });

            // 閉じるボタンの登録
            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnCloseClick();
            });

            Setup();

            // The coroutine ends on its first step; all the work above runs synchronously.
            yield break;
        }

        /// <summary>
        /// Setup
        /// </summary>
        private void Setup()
        {
            // Each member sets its own message; a value outside the enum leaves warningText
            // unchanged.
            switch (dialogType)
            {
                case eDialogType.LimitItem:
                    //道具の所持数上限
                    warningText.text = "道具の所持数がいっぱいなので出撃できません。\n道具を整理してから出なおしてください！";
                    break;

                case eDialogType.LimitEquipment:
                    //装備品の所持数上限
                    warningText.text = "装備品の所持数がいっぱいなので出撃できません。\n装備品を整理してから出なおしてください！";
                    break;
            }
        }

        /// <summary>
        /// ホームボタンが押下された際の挙動
        /// </summary>
        private void OnHomeClick()
        {
            // Opens a new home view; onCloseEvent is not called on this path.
            ViewService.Instance.ChangeView(new HomeView.Context(), null);
        }

        /// <summary>
        /// 閉じるボタンが押下された際の挙動
        /// </summary>
        private void OnCloseClick()
        {
            // RemoveSelf is requested before the callback runs, and a missing callback still lets
            // the dialog close.
            this.RemoveSelf();

            if (context.onCloseEvent == null)
            {
                return;
            }
            context.onCloseEvent();
        }
    }
}
