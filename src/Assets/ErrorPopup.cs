/*
 * Shows a message in a UI text and runs the callback passed with it on every frame in which the
 * "Fire1" button goes down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class ErrorPopup : MonoBehaviour
	{
	    [SerializeField]
	    private Text messageUI;

	    private Action callback;

	    public void ShowMessage( string message , Action callback )
	    {
	        messageUI.text   = message;
	        this.callback    = callback;
	    }

		private void Update()
	    {
	        if(Input.GetButtonDown("Fire1"))
	        {
	            this.callback();
	        }
	    }
	}
}
