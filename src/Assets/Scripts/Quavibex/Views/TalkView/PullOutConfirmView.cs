/*
 * A confirmation popup shows how many boxes the player holds at rarities 1 to 4 before pulling
 * out. Confirming clears TalkView's static state and marks a give-up. It then either runs the
 * caller's end callback or sends a quest give-up request and returns home when the reply arrives.
 * Close runs the not-end callback. Both buttons remove the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Quavibex;
using Quavibex.Models;
using UniRx;

public class PullOutConfirmView : ViewBase
{
	[SerializeField] private Text rare1BoxCount;
	[SerializeField] private Text rare2BoxCount;
	[SerializeField] private Text rare3BoxCount;
	[SerializeField] private Text rare4BoxCount;
	[SerializeField] private Button PullOutButton;
	[SerializeField] private Button CloseButton;

	public class Context : ViewContext
	{
		public System.Action endCallback;
		public System.Action notEndCallback;
		public Dictionary<int, int> boxes;
	}

	public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
	{
		var context = viewLoadEvent.GetContext<Context>();
		// Keys 1 to 4 must all be present, or the indexer throws. Counts under ten get a leading
		// zero: 7 becomes "×07", while 12 stays "×12".
		rare1BoxCount.text = string.Format("×{0}", context.boxes[1] < 10 ? "0"+context.boxes[1].ToString() : context.boxes[1].ToString());
		rare2BoxCount.text = string.Format("×{0}", context.boxes[2] < 10 ? "0"+context.boxes[2].ToString() : context.boxes[2].ToString());
		rare3BoxCount.text = string.Format("×{0}", context.boxes[3] < 10 ? "0"+context.boxes[3].ToString() : context.boxes[3].ToString());
		rare4BoxCount.text = string.Format("×{0}", context.boxes[4] < 10 ? "0"+context.boxes[4].ToString() : context.boxes[4].ToString());

		PullOutButton.OnClickAsObservable ().Subscribe (_ =>
		{
			TalkView.ResetStaticParam();
			TalkView.isGiveUp = true;
			if(context.endCallback == null)
			{
				var rpc = SingletonComponent<RpcService>.Instance;
				// The home view change waits for the RPC reply, but RemoveSelf below runs at once
				// without waiting.
				rpc.Call(Quavibex.Commands.Quest.GiveUp(),
					(JsonObject result) =>
					{
						SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
					});
			}

			else
			{
				context.endCallback();
			}
			RemoveSelf ();
		});

		CloseButton.OnClickAsObservable ().Subscribe (_ =>
		{
			// Called without a null check, so the context must supply notEndCallback.
			context.notEndCallback();
			RemoveSelf ();
		});

		yield break;
	}
}
