/*
 * Runs the talk view for checking scenarios from outside the app. On load it sets TalkView to
 * checker mode and adds a TalkView. Once that view is ready, it subscribes to the view's
 * next-command event and reports onAppReady through DevelopmentService. Scenario JSON given to
 * PlayByString is loaded into the view and played. Each next-command event is passed outward, and
 * its jump id is kept.
 */
using System.Collections;
using UnityEngine;
using UniRx;
using UnityEngine.UI;

namespace Quavibex.Development
{
    public class ScenarioChecker : ViewBase
    {
        public class Context : ViewContext { }

        private string jumpId = string.Empty;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            TalkView.isChecker = true;

            ViewService.Instance.AddView(new TalkView.Context(() =>
            {
                var v = ViewService.Instance.GetView<TalkView>();
                v.OnNextCommandEvent += OnNextCommand;

                DevelopmentService.Instance.ExternalCall("onAppReady");
            }));

            yield break;
        }

        public void PlayByString(string raw)
        {
            StartCoroutine(InnerPlay(raw));
        }


        IEnumerator InnerPlay(string raw)
        {
            JsonObject json = Json.Deserialize(raw);

            var view = ViewService.Instance.GetView<TalkView>();

            // Passes the jump id from the latest next-command event, so a replayed script resumes
            // from that point.
            yield return view.LoadScripts((JsonCollection)json, jumpId);

            view.Play();
        }

        private void OnNextCommand(int routeNum, string jumpId)
        {
            this.jumpId = jumpId;

            DevelopmentService.Instance.ExternalCall("onNextCommand", routeNum, jumpId);
        }
    }
}
