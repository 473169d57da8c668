/*
 * Confirms selling several pieces of equipment at once. On load it shows how many icons were
 * passed in and the sum of their price values. The sale button sends every equipment sequence id
 * in one server call, and only when a result comes back does the view close itself and run the
 * caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quavibex
{
	/// <summary>
	/// インベントリ 装備売却確認(まとめて)
	/// </summary>
	public class SaleEquipmentsView : ViewBase
	{
		public class Context : ViewContext
		{
			public List<ItemIconSmall> icons;
			public Action callback;
		}

		[SerializeField]
		Text count;
		[SerializeField]
		Text price;
		[SerializeField]
		Button saleButton;
		[SerializeField]
		Button closeButton;

		Context context;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();

			int total = 0;
			// Each price is cast to int and summed, e.g. three items priced 100, 250 and 50 show
			// 400.
			context.icons.ForEach(icon => total += (int)icon.Item["price"]);
			count.text = context.icons.Count.ToString();
			price.text = total.ToString();

			saleButton.OnClickAsObservable().Subscribe(_ => StartCoroutine(Sale()));
			closeButton.OnClickAsObservable().Subscribe(_ => RemoveSelf());
			yield break;
		}

		IEnumerator Sale()
		{
			var ids = context.icons.ConvertAll(icon => (int)icon.Item["equipment_seq_id"]).ToArray();

			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();
			yield return rpc.CallWait(Quavibex.Commands.EquipmentBox.Sale(ids), response);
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
