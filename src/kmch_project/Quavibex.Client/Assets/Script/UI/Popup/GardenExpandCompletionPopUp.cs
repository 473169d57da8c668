/*
 * Modal popup shown after a seedbed expansion. OnViewDidLoad reads the bed count from its Context,
 * wires the close button and calls Setup. Setup starts the arrow animation and writes the count
 * before and after the increase. Closing removes the view first, then calls the optional close
 * callback.
 */
using LWF;
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class GardenExpandCompletionPopUp : ViewBase
    {
        //種まき可能数
        [SerializeField]
        private Text beforeBedCountText = null;
        [SerializeField]
        private Text afterBedCountText = null;

        //閉じるボタン
        [SerializeField]
        private Button closeButton = null;
        //矢印LWFプレイヤー
        [SerializeField]
        private UILWFPlayer arrowLwf = null;

        //苗床数
        int seedbedCount = 0;

        private Context context;

        #region ViewBase methods

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();

            seedbedCount = context.seedbedCount;
            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnCloseClick();
            });

            Setup();

            yield break;
        }

        #endregion

        #region メソッド
        private void Setup()
        {
            //矢印アニメーション
            arrowLwf.Load(OnLoadLwfArrorPlayer);

            //最大値セット
            beforeBedCountText.text = seedbedCount.ToString();
            // Rich text with a fixed increase of one. Example: seedbedCount 3 produces
            // "4(<color=#6C47FFFF>+1</color>)".
            afterBedCountText.text = string.Format("{0}(<color=#6C47FFFF>+{1}</color>)", (seedbedCount + 1).ToString(), "1");
        }
        #endregion

        #region メソッド
        /// <summary>
        /// ×ボタンイベント
        /// </summary>
        private void OnCloseClick()
        {
            // 画面削除
            RemoveSelf();

            // When no callback was supplied, closing only removes the view.
            if (context.onCloseEvent == null)
            {
                return;
            }

            context.onCloseEvent();
        }
        #endregion

        #region LWFオブジェクトセット

        /// <summary>
        /// The arrow animation needs nothing after it loads, so the callback is empty.
        /// </summary>
        private void OnLoadLwfArrorPlayer(LWF.Movie movie)
        {
        }

        #endregion

        /// <summary>
        /// Filled by the caller: seedbedCount is the count before the increase, and onCloseEvent
        /// may be left null.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
            public int seedbedCount = 0;
        }

        public delegate void OnCloseEvent();
    }
}
