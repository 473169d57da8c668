/*
 * Shows an error message and restarts on input. The message comes from the load context, and the
 * canvas is raised to sorting order 9000, above canvases with a lower order. Any Fire1 press seen
 * in Update restarts the engine, clears IsFirst and unloads the popup's scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Quavibex
{
    public class ErrorPopupView : ViewBase
    {
        public class Context : ViewContext
        {
            public readonly string message;

            /// <summary>
            /// Leaves message null, so when this constructor is used the text field is set to null
            /// on load.
            /// </summary>
            public Context() { }

            public Context(string message)
            {
                this.message = message;
            }
        }

        [SerializeField]
        Text textUI;

        bool isReady = false;

        public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent )
        {
            var context = viewLoadEvent.GetContext<ErrorPopupView.Context>();

            this.textUI.text = context.message;

            yield break;
        }

        public override void OnViewDidAdd( ViewLoadEvent viewLoadEvent )
        {
            var canvas = GetComponentInChildren<Canvas>();
            canvas.sortingOrder = 9000;
        }

        public override void OnViewDidChange()
        {
            this.isReady = true;
        }

        void Update()
        {
			if( Input.GetButtonDown("Fire1") ){
				Engine.Restart(false);
				Engine.IsFirst = false;
				SceneManager.UnloadScene("ErrorPopupView");
			}
        }
    }
}
