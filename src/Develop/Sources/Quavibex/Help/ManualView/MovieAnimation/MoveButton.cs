/*
 * Drives a manual movie button. A click on the optional sub button raises onClickEvent, and
 * hovering plays the movie's on and normal labels. Hover does nothing until Setup has supplied the
 * movie. isOverButton keeps repeated enter or exit events from replaying an animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LWF;
using UniRx;
using System;

namespace Quavibex
{
    // ムービーボタン
    public class MoveButton : MonoBehaviour,
                              IPointerEnterHandler,
                              IPointerExitHandler
    {
        [SerializeField]
        private Button subButton;

        /// <summary>
        /// 動画
        /// </summary>
        [SerializeField]
        private Movie movieClip;

        /// <summary>
        /// オンクリックイベント
        /// </summary>
        public System.Action onClickEvent;

        /// <summary>
        /// データのロード最終ロード
        /// </summary>
        private bool isLoad;

        /// <summary>
        /// ボタンを触っているかどうか
        /// </summary>
        private bool isOverButton;

        private void Awake()
        {
            isLoad = false;
            isOverButton = false;
            // subButton is optional; without it, this component raises no click event.
            if( subButton != null )
            {
                subButton.OnClickAsObservable().Subscribe( _ =>
                {
                    this.OnClick();
                });
            }
        }

        public void Setup( Movie movieClip )
        {
            // Hover animations stay disabled until this call, even if a movie was assigned in the
            // inspector.
            isLoad = true;
            this.movieClip = movieClip;
        }

        private void OnClick()
        {
            if( onClickEvent != null )
            {
                onClickEvent();
            }
        }

        public void OnPointerEnter( PointerEventData eventData )
        {
            if( ! isLoad ){ return; }
            if( isOverButton ){ return; }
            movieClip.GotoAndPlay("on");
            isOverButton = true;
        }

        public void OnPointerExit( PointerEventData eventData )
        {
            if( ! isLoad ){ return; }
            if( ! isOverButton ){ return; }
            movieClip.GotoAndPlay("normal");
            isOverButton = false;
        }
    }
}
