/*
 * Fills the inventory background list with booster items fetched from the server, either for the
 * plain booster tab or for a gacha generation picker. Both coroutines wait on one RPC. When the
 * reply is a primitive instead of a collection, they show an error and stop. Otherwise they pass
 * the collection, the category label and the user's booster limit to background.Initialize.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Quavibex
{
    public class BoosterTab : InventoryTab
    {
        public override void Select()
        {
            base.StartCoroutine( this.GetBoosters() );
        }

        private IEnumerator GetBoosters()
        {
            // Only booster type 0 loads here; InventoryView loads nonzero types through
            // GetGachaItemsAll.
            if( boosterType == 0 )
            {
                RpcService rpc = SingletonComponent<RpcService>.Instance;
                RpcService.Response response = rpc.ObtainResponse();
                yield return rpc.CallWait( Quavibex.Commands.ItemBox.GetBoosterItemsAll( true ), response );

                if( response.result.IsPrimitive )
                {
                    SingletonComponent<ErrorService>.Instance.ShowError( -1, "産魂取得エラー" );
                    yield break;
                }
                this.background.Initialize( response.result.collection, "産魂", SingletonComponent<UserService>.Instance.status.maxBoosterCount );
            }
        }

        public IEnumerator GetGachaItemsAll(int generation, Action<JsonObject> oncloseWindow)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();

            // Only generations 1 and 2 send a request.
            if (generation == 1)
            {
                yield return rpc.CallWait(Quavibex.Commands.ItemBox.GetGachaGeneration_1ItemsAll(true), response);
            }
            else if (generation == 2)
            {
                yield return rpc.CallWait(Quavibex.Commands.ItemBox.GetGachaGeneration_2ItemsAll(true), response);
            }


            if( response.result.IsPrimitive )
            {
                SingletonComponent<ErrorService>.Instance.ShowError( -1, "産魂取得エラー" );
                yield break;
            }
            // oncloseWindow is forwarded to the background list together with the generation.
            this.background.Initialize( response.result.collection, "産魂", SingletonComponent<UserService>.Instance.status.maxBoosterCount, generation, oncloseWindow );
        }
    }
}
