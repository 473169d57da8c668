/*
 * Tab that, when selected, fetches all supply items from the server and fills the shared
 * background with them, capped by the player's maximum supply count.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class SupplyTab : InventoryTab
	{
		public override void Select()
		{
			StartCoroutine(GetSupplies());
		}

		IEnumerator GetSupplies()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			yield return rpc.CallWait(Quavibex.Commands.ItemBox.GetSupplyItemsAll(true), response);
			// A primitive result means the list was not returned, so the error is shown and
			// Initialize is skipped.
			if(response.result.IsPrimitive)
			{
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "備品取得エラー");
				yield break;
			}

			background.Initialize(response.result.collection, "備品", SingletonComponent<UserService>.Instance.status.maxSupplyCount, 0, null);
		}
	}
}
