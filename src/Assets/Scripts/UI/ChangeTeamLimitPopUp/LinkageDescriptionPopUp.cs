/*
 * Shows a popup with no context data whose only behaviour is removing itself when the confirm
 * button is clicked; that subscription is made once, in OnViewDidLoad.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class LinkageDescriptionPopUp : ViewBase
    {
        [SerializeField] private Button confirmButton;

        public class Context : ViewContext
        {
        }

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            confirmButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnConfirmClick();
            });

            yield break;
        }

        private void OnConfirmClick()
        {
            RemoveSelf();
        }
    }
}
