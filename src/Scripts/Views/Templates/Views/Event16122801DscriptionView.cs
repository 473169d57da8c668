/*
 * Modal description screen with a single close button: loading subscribes the button so that a
 * click removes the view, and the load coroutine ends in the same frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LWF;
using Quavibex.Commands;

namespace Quavibex
{	
	public class Event16122801DescriptionView : ViewBase 
	{		
		public class Context : ViewContext
		{
		}
		
		[SerializeField]
		private Button closeButton;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent) 
		{
			Initialized();
			
			yield break;
		}

		
		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialized()
		{
			closeButton.OnClickAsObservable().Subscribe((_) => 
			{
				OnClickCloseButton();
			});
		}


		/// <summary>
		/// 戻るボタンを押したを押した時に呼ばれる
		/// </summary>
		private void OnClickCloseButton()
		{
			RemoveSelf();
		}
	}
}
