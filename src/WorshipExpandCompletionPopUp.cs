/*
 * Shows a modal confirming that one more room has been opened, using the room count from the
 * context's OpenNeedData. Closing removes the view and then runs the context callback, if one is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LWF;
using System;
using System.Collections;

namespace Quavibex
{
	public class WorshipExpandCompletionPopUp : ViewBase
	{
		public class Context : ViewContext
		{
			public Action onCloseEvent;

			public WorshipView.OpenNeedData info;
		}

		public Action OnCloseEvent;

		[SerializeField]
		private Text beforeBedCountText;

		[SerializeField]
		private Text afterBedCountText;

		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private UILWFPlayer arrowLwf;

		private WorshipView.OpenNeedData info;

		private Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			info = context.info;
			closeButton.OnClickAsObservable().Subscribe(delegate
			{
				OnCloseClick();
			});
			Setup();
			yield break;
		}

		private void Setup()
		{
			arrowLwf.Load(OnLoadLwfArrorPlayer);
			// The before text is one less than openedRoomCount. For example, 5 shows 4 before and
			// "5(+1)" after.
			beforeBedCountText.text = string.Format("部屋数  {0}", (info.openedRoomCount - 1).ToString());
			afterBedCountText.text = string.Format("{0}(<color=#7354D2FF>+{1}</color>)", info.openedRoomCount.ToString().ToString(), 1.ToString());
		}

		private void OnCloseClick()
		{
			RemoveSelf();
			if (context.onCloseEvent != null)
			{
				context.onCloseEvent();
			}
		}

		private void OnLoadLwfArrorPlayer(Movie movie)
		{
		}
	}
}
