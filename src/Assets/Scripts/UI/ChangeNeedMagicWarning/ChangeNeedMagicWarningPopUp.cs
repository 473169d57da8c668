/*
 * Shows a confirmation popup with a before number, an after number and an optional message, closed
 * by one confirm button. The Context carries those values and a callback whose type is the
 * delegate declared on DeckSelectChangeNeedMagicWarningPopUp, not the onClickConfirmEvent declared
 * in this class. OnViewDidLoad stores the context, wires the button and calls Setup, which starts
 * the arrow animation load with an empty completion handler and writes the two numbers as text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LWF;


namespace Quavibex
{
    public class ChangeNeedMagicWarningPopUp : ViewBase
    {
        [SerializeField] private Button confirmButton;
        [SerializeField] private Text beforeText;
        [SerializeField] private Text afterText;
        [SerializeField] private Text messageText;
        [SerializeField] private UILWFPlayer arrorLwf;

        public class Context : ViewContext
        {
            public DeckSelectChangeNeedMagicWarningPopUp.onClickConfirmEvent onClickConfirmEvent;
            public string message;
            public int beforeText;
            public int afterText;
        }
        private Context context;
        
        private enum eRequestType
        {
            GetRooms,
        }

        public enum eWindowType
        {
            Pavilion,
        }
        
        public delegate void onClickConfirmEvent();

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
            arrorLwf.Load((Movie movie) => {
            });

            beforeText.text = context.beforeText.ToString();
            afterText.text = context.afterText.ToString();

            // A null message keeps whatever text messageText already holds, while an empty string
            // clears it.
            if (context.message != null)
            {
                messageText.text = context.message;
            }
        }

        private void OnConfirmClick()
        {
            // The removal is requested before the callback runs; a null callback means confirming
            // only closes the popup.
            RemoveSelf();
            if (context.onClickConfirmEvent == null)
            {
                return;
            }

            context.onClickConfirmEvent();
        }
    }
}
