using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections;

namespace Quavibex
{
	/// <summary>
	/// インベントリ 産魂使用確認
	/// </summary>
	public class UseBoosterView : ViewBase
	{
		public class Context : ViewContext
		{
			public ItemIconSmall icon;
			public Action callback;
		}

		[SerializeField]
		ItemIcon itemIcon;
		[SerializeField]
		Text itemName;
		[SerializeField]
		Button useButton;
		[SerializeField]
		Button closeButton;

		Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();

			itemIcon.Initialize(context.icon.Item);
			itemName.text = (string)context.icon.Item["item_name"];

			useButton.OnClickAsObservable().Subscribe(_ => StartCoroutine(Use()));
			closeButton.OnClickAsObservable().Subscribe(_ => RemoveSelf());
			yield break;
		}

		IEnumerator Use()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			yield return rpc.CallWait(Quavibex.Commands.ItemBox.Use((int)context.icon.Item["item_id"], 1), response);
			if (response.result == null)
			{
				yield break;
			}

			RemoveSelf();
			if (context.callback != null)
			{
				context.callback();
			}
		}
	}
}
