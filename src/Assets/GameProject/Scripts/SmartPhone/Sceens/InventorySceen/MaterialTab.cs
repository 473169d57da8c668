/*
 * Tab that, when selected, fetches all material items from the server and fills the shared
 * background with them, using the player's maximum material count.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class MaterialTab : InventoryTab
	{
		public override void Select()
		{
			StartCoroutine(GetMaterials());
		}

		IEnumerator GetMaterials()
		{
			var rpc = SingletonComponent<RpcService>.Instance;
			var response = rpc.ObtainResponse();

			yield return rpc.CallWait(Quavibex.Commands.ItemBox.GetMaterialItemsAll(true), response);
			// A primitive result means the list was not returned, so an error is shown and the
			// background stays cleared.
			if(response.result.IsPrimitive)
			{
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "素材取得エラー");
				yield break;
			}

			background.Initialize(response.result.collection, "素材", SingletonComponent<UserService>.Instance.status.maxMaterialCount, 0, null);
		}
	}
}
