/*
 * Shows the result of a bed level-up: two labels give the bed's tier and level before and after
 * the upgrade, and an arrow animation is loaded. The bed comes from the view context when the view
 * loads, so Setup can only run after that. The close button removes the view and then invokes the
 * optional close callback from the context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LWF;
using UniRx;

namespace Quavibex
{
    public class PavilionLvUpCompletionPopUp : ViewBase
    {
        [SerializeField] private Text beforeLvText;
        [SerializeField] private Text afterLvText;
        [SerializeField] private Button closeButton;
        [SerializeField] private UILWFPlayer arrowLwf;
        /// <summary>
        /// Copied from the context in OnViewDidLoad. Its bedLevel is treated as the level after the
        /// upgrade, so the level before it is bedLevel - 1.
        /// </summary>
        private Models.FacilityPavilion.Bed bed;
        public delegate void OnCloseEvent();
        
        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
            public Models.FacilityPavilion.Bed bed;
        }
        private Context context;
        #region Life Cycle Methods
        
        /// <summary>
        /// 生成時呼び出し
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // The context has to be read first because both the close handler and Setup depend on
            // it.
            this.context = viewLoadEvent.GetContext<Context>();
            this.bed = this.context.bed;
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCloseClick());
            this.Setup();
            yield break;

        }

        #endregion
        #region Private Methods
        
        private void Setup()
        {
            this.arrowLwf.Load(this.OnLoadLwfArrorPlayer);
            string beforeSizeString = string.Empty;
            string afterSizeString = string.Empty;
            
            // The tier labels are picked from the previous level. For example, bedLevel 3 goes to
            // case 2, which gives the second tier label before and the third after. A previous
            // level outside 1 to 3 leaves both labels empty, so only the numbers show.
            switch (this.bed.bedLevel - 1)
            {
                case 1:
                    beforeSizeString = "蒲団";
                    afterSizeString = "銀蒲団";
                    break;
                case 2:
                    beforeSizeString = "銀蒲団";
                    afterSizeString = "金蒲団";
                    break;
                case 3:
                    beforeSizeString = "金蒲団";						
                    break;
                default:
                    break;
            }
            
            this.beforeLvText.text = string.Format("{0} Lv.{1}", beforeSizeString, (this.bed.bedLevel - 1).ToString());
            // The increment is always the literal 1 inside colour markup. For example, bedLevel 3
            // gives "<tier> Lv.3(+1)", with the +1 coloured.
            this.afterLvText.text = string.Format("{0} Lv.{1}(<color=#7354D2FF>+{2}</color>)", afterSizeString, this.bed.bedLevel.ToString(), "1");
        }
        /// <summary>
        /// 閉じるボタンが押されたら
        /// </summary>
        private void OnCloseClick()
        {
            // The view is removed first, and then the callback runs if one was supplied. A null
            // callback means nobody needs to be told.
            this.RemoveSelf();
            if(this.context.onCloseEvent == null){
                return;
            }
            this.context.onCloseEvent();
        }
        #endregion
        #region Call Back & UI Event
        /// <summary>
        /// LWF読み込み完了コールバック
        /// </summary>
        /// <param name="movie">Movie.</param>
        private void OnLoadLwfArrorPlayer(LWF.Movie movie)
        {
        }
        #endregion
    }
}
