/*
 * Loads the furniture items from the server when the tab is selected. It passes them, with the
 * category label and the user's furniture limit, to the background list; a primitive reply shows
 * an error instead.
 */
using System.Collections;
using UnityEngine;

namespace Quavibex
{
    public class FurnitureTab : InventoryTab
    {
        public override void Select()
        {
            base.StartCoroutine( this.GetFurnitures() );
        }

        private IEnumerator GetFurnitures()
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            RpcService.Response response = rpc.ObtainResponse();
            yield return rpc.CallWait( Quavibex.Commands.ItemBox.GetFurnitureItemsAll( true ), response );

            if( response.result.IsPrimitive )
            {
                SingletonComponent<ErrorService>.Instance.ShowError( -1, "置物取得エラー" );
                yield break;
            }
            this.background.Initialize( response.result.collection, "置物", SingletonComponent<UserService>.Instance.status.maxFurnitureCount );
        }
    }
}
