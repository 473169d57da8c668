/*
 * Modal popup that shows a before number and an after number with an arrow animation, plus an
 * optional message, and closes when confirmed. OnViewDidLoad reads the Context passed in by the
 * view system, wires the confirm button and then fills in the texts. The confirm handler removes
 * the view first and then calls the context's callback if one was given.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class DeckSelectChangeNeedMagicWarningPopUp : ViewBase
    {
        public enum eWindowType
        {
            Pavilion
        }

        private enum eRequestType
        {
            GetRooms,
        }

        [SerializeField] private Button confirmButton;
        [SerializeField] private Text beforeText;
        [SerializeField] private Text afterText;
        [SerializeField] private Text messageText;
        [SerializeField] private UILWFPlayer arrorLwf;
        private Context context;

        public delegate void onClickConfirmEvent();

        public class Context : ViewContext
        {
            public onClickConfirmEvent onClickConfirmEvent;
            public string message;
            public int beforeText;
            public int afterText;
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();

            confirmButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnConfirmClick();
            });

            Setup();

            yield break;
        }

        private void Setup()
        {
            // The movie is loaded with an empty callback, so nothing waits for the animation
            // before the texts are filled.
            arrorLwf.Load(movie =>
            {
            });

            beforeText.text = context.beforeText.ToString();
            afterText.text = context.afterText.ToString();

            // A null message leaves the text object with whatever it already shows.
            if (context.message != null)
            {
                messageText.text = context.message;
            }
        }

        private void OnConfirmClick()
        {
            RemoveSelf();
            if (context.onClickConfirmEvent == null) return;
            context.onClickConfirmEvent();
        }
    }
}
