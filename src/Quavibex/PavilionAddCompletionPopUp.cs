namespace Quavibex
{
    using System;
    using System.Collections;
    using LWF;
    using UniRx;
    using UnityEngine;
    using ServerModel = Quavibex.Models.FacilityBuilding;
    using ServerModelPavilion = Quavibex.Models.FacilityPavilion;
    using UnityEngine.UI;

    /// <summary>
    /// あずまや蒲団追加完了ポップ.
    /// </summary>
    public class PavilionAddCompletionPopUp : ViewBase
    {
        /// <summary>
        /// あずまや蒲団追加完了ポップ閉じるイベントHandler.
        /// </summary>
        public delegate void OnCloseEvent();

        /// <summary>
        /// WindowContext.
        /// </summary>
        public class Context : ViewContext
        {
            /// <summary>
            /// The on close event.
            /// </summary>
            public OnCloseEvent onCloseEvent;
            
            /// <summary>
            /// The room.
            /// </summary>
            public ServerModelPavilion.Room room;
        }
        
        /// <summary>
        /// 追加前蒲団数テキスト.
        /// </summary>
        [SerializeField]
        private Text beforeBedCountText;
        
        /// <summary>
        /// 追加後蒲団数テキスト.
        /// </summary>
        [SerializeField]
        private Text afterBedCountText;
        
        /// <summary>
        /// 閉じるボタン.
        /// </summary>
        [SerializeField]
        private Button closeButton;
        
        /// <summary>
        /// 矢印差分Lwf.
        /// </summary>
        [SerializeField]
        private UILWFPlayer arrowLwf;
        
        /// <summary>
        /// データ.
        /// </summary>
        private ServerModelPavilion.Room room;

        /// <summary>
        /// The context.
        /// </summary>
        private Context context;

        /// <summary>
        /// Called when [view did load].
        /// </summary>
        /// <param name="viewLoadEvent">The view load event.</param>
        /// <returns>IEnumerator.</returns>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {            
            // The context is read before Setup, which depends on room being assigned.
            context = viewLoadEvent.GetContext<Context>();
            room    = context.room;

            closeButton.OnClickAsObservable().Subscribe(_ => { this.OnCloseClick(); });            
            
            Setup();            
            // Nothing loads asynchronously here, so the view finishes loading straight after
            // Setup.
            yield break;
        }
        
        /// <summary>
        /// Setups this instance.
        /// </summary>
        private void Setup()
        {
            // 矢印差分Lwf
            arrowLwf.Load(OnLoadLwfArrorPlayer);          
            
            // The room already holds the count after the addition; for bedsCount 5 this shows
            // "蒲団数4".
            beforeBedCountText.text = string.Format("蒲団数{0}", (room.bedsCount - 1).ToString());
            // Uses Unity rich text to color the increase; for bedsCount 5 this shows "5(+1)",
            // always a step of one.
            afterBedCountText.text = string.Format("{0}(<color=#7354D2FF>+{1}</color>)", room.bedsCount.ToString().ToString(), "1");
        }
        
        /// <summary>
        /// 閉じるボタンクリック時のイベント.
        /// </summary>
        private void OnCloseClick()
        {  
            // The popup removes itself before calling back, and the callback only runs when one
            // was set.
            RemoveSelf();
            if (context.onCloseEvent != null)
            {
                context.onCloseEvent();
            }            
        }

        /// <summary>
        /// 矢印lwfを取得時の処理.
        /// </summary>
        /// <param name="movie">矢印Lwf.</param>
        private void OnLoadLwfArrorPlayer(Movie movie)
        {
            
        }
    }

}
