/*
 * Starts a demo battle. Loading opens a TalkView for a QuestShared flagged as demo. When the
 * callback in that context runs, Play fetches the demo scenario over RPC, loads it into the
 * TalkView and plays it.
 */
using Quavibex.Commands;
using Quavibex.Models;
using System.Collections;
using UnityEngine;

namespace Quavibex
{
    public class DemoBattleView : ViewBase
    {
        public class Context : ViewContext
        {
            public bool isDemoCollection;
        }

        public override IEnumerator OnViewDidLoad( ViewLoadEvent viewLoadEvent )
        {
            var instance = SingletonComponent<ViewService>.Instance;
            var shared = new QuestShared();
            shared.IsDemo = true;
            shared.DemoCount = 1;

            TalkView.Context context = new TalkView.Context( shared, () =>
            {
                // Play runs as a coroutine on this view, so it stops if this view's object is
                // destroyed or deactivated first.
                StartCoroutine( Play() );
            }, viewLoadEvent.GetContext<DemoBattleView.Context>().isDemoCollection );

            instance.AddView( context );

            yield break;
        }

        IEnumerator Play()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();

            yield return rpc.CallWait( DemoBattle.GetScenario(), response );

            var view = SingletonComponent<ViewService>.Instance.GetView<TalkView>();
            // The result must be a JsonCollection; otherwise the cast throws.
            yield return view.LoadScripts( (JsonCollection)response.result, string.Empty );
            view.Play();
        }
    }
}
