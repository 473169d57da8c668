/*
 * Gacha top screen that routes the player onward. On load it wires its buttons once: home and
 * return go to the home view, the two generation buttons open the first- or second-generation
 * select screens, and the two list buttons add the generation list view. Music starts when the
 * view is added.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Quavibex;
using Quavibex.Queries;
using Quavibex.Models;

namespace Quavibex
{
    /// <summary>
    /// ガチャ画面を操做するクラス
    /// </summary>
    public class GachaView : ViewBase
    {
        /// <summary>
        /// 処理を行うゲームオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject canvas;

        // ホームボタン
        [SerializeField] private HomeButtonSub homeButton;

        // 初代ボタン
        [SerializeField]
        private Button generation1Button;

        // 二代目ボタン
        [SerializeField]
        private Button generation2Button;

        // リストボタン
        [SerializeField]
        private Button listButton1;
        [SerializeField]
        private Button listButton2;
        [SerializeField]
        private Button returnButton;


        // 画面遷移用コンテキスト
        public class Context : ViewContext
        {
        }

        GameObject genarationListWindow;

        /// <summary>
        /// 初期化をまとめたコルーチン
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Setup is synchronous, so the coroutine ends immediately.
            Initialized();
            yield break;
        }

        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            // The music starts once the view has been added, not during loading.
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.Gacha);
        }

        // --------------------
        //	初期化

        /// <summary>
        /// 初期化
        /// </summary>
        void Initialized()
        {
            // ホームボタン
            homeButton.Setup();
            // Home and return share this handler, so both lead to the home view.
            homeButton.onClickEvent += OnClickBackButton;

            // 世代ボタン
            generation1Button.OnClickAsObservable()
                .Subscribe(_ => OnClickGeneration1Button());

            generation2Button.OnClickAsObservable()
                .Subscribe(_ => OnClickGeneration2Button());

            // listButton1 opens the list with isGeneration2 set to true, and listButton2 opens it
            // with false.
            listButton1.OnClickAsObservable()
                .Subscribe(_ => OnClickListButton(true));
            listButton2.OnClickAsObservable()
                .Subscribe(_ => OnClickListButton(false));
            returnButton.OnClickAsObservable()
                .Subscribe(_ => OnClickBackButton());


        }

        /// <summary>
        /// 戻るボタン押下時
        /// </summary>
        private void OnClickBackButton()
        {
            var context = new HomeView.Context();
            SingletonComponent<ViewService>.Instance.ChangeView(context);
        }

        /// <summary>
        /// 初代ボタン押下時
        /// </summary>
        private void OnClickGeneration1Button()
        {
            var context = new GachaSelectGeneration1View.Context();
            SingletonComponent<ViewService>.Instance.ChangeView(context);
            // Of the two generation buttons, only this one reports a tutorial checkpoint.
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        /// <summary>
        /// 二代目ボタン押下時
        /// </summary>
        private void OnClickGeneration2Button()
        {
            var context = new GachaSelectGeneration2View.Context();
            SingletonComponent<ViewService>.Instance.ChangeView(context);
        }

        /// <summary>
        /// リストボタン押下時
        /// </summary>
        private void OnClickListButton(bool isGeneration2)
        {
            var context = new GachaGenerationListView.Context();
            context.isGeneration2 = isGeneration2;
            // The list is added with AddView rather than ChangeView, and a tutorial checkpoint
            // follows.
            SingletonComponent<ViewService>.Instance.AddView(context);
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }


    }
}
