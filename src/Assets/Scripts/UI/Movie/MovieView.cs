/*
 * Plays the opening movie, then calls the caller back and, for a demo-collection launch, returns
 * to the scenario collection screen. When the view becomes current it stops sound, then either
 * plays the file full screen when config's IsSP returns true or asks ExternalCaller to play it and
 * waits for EndMovieEvent. On the IsSP path, the end of the movie is inferred from app pause
 * events: a pause moves moviePhase from Call to Start, a resume moves it from Start to Finish, and
 * WaitMovie polls until Finish. Both paths end in OnEndMovie, which detaches the external handler,
 * invokes onCloseEvent and may fetch quest records to change view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex
{
    public class MovieView : ViewBase
    {
        public delegate void OnCloseEvent();

        private enum MoviePhase
        {
            None,
            Call,
            Start,
            Finish,
        }

        public class Context : ViewContext
        {
            public OnCloseEvent onCloseEvent;
            public bool isDemoCollection;
        }

        /// <summary>
        /// Starts as None, so OnApplicationPause ignores pauses until PlayMovie_SP sets Call.
        /// </summary>
        private MoviePhase moviePhase;
        private Context context;
        private readonly string fileName = "op.mp4";

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();
            yield break;
        }

        public override void OnViewDidChange()
        {
            SingletonComponent<SoundService>.Instance.Stop(string.Empty, 1f);
            if (ConfigService.Instance.General.IsSP())
            {
                StartCoroutine(PlayMovie_SP());
            }
            else
            {
                // The handler is attached before CallPlayMovie so an end event raised during the
                // call still reaches OnEndMovie, which detaches it again.
                SingletonComponent<ExternalCaller>.Instance.EndMovieEvent += OnEndMovie;
                SingletonComponent<ExternalCaller>.Instance.CallPlayMovie();
            }
        }

        private void OnEndMovie()
        {
            if (!ConfigService.Instance.General.IsSP())
            {
                SingletonComponent<ExternalCaller>.Instance.EndMovieEvent -= OnEndMovie;
            }
            if (context.onCloseEvent != null)
            {
                context.onCloseEvent();
            }
            if (context.isDemoCollection)
            {
                StartCoroutine(BackToScenarioCollection());
            }
        }

        private IEnumerator PlayMovie_SP()
        {
            // In the editor nothing is played and OnEndMovie runs at once.
            if (!Application.isEditor)
            {
                moviePhase = MoviePhase.Call;
                Handheld.PlayFullScreenMovie(PathHelper.Combine(new string[]
                {
                    ConfigService.Instance.General.ImgUri,
                    "movie",
                    fileName,
                }), Color.black, FullScreenMovieControlMode.CancelOnInput);
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                // This returns only after a pause followed by a resume has moved the phase to
                // Finish; if no pause happens, the coroutine keeps waiting.
                yield return WaitMovie();
                yield return new WaitForSeconds(0.5f);
            }
            OnEndMovie();
        }

        private IEnumerator WaitMovie()
        {
            while (moviePhase != MoviePhase.Finish)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Only two transitions exist: Call plus pause gives Start, and Start plus resume gives
        /// Finish. A resume while in Call, or any event in None or Finish, leaves the phase
        /// unchanged.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            switch (moviePhase)
            {
                case MoviePhase.Call:
                    if (pauseStatus)
                    {
                        moviePhase = MoviePhase.Start;
                    }
                    break;
                case MoviePhase.Start:
                    if (!pauseStatus)
                    {
                        moviePhase = MoviePhase.Finish;
                    }
                    break;
                default:
                    break;
            }
            
        }

        private IEnumerator BackToScenarioCollection()
        {
            var rpc = SingletonComponent<RpcService>.Instance;

            var responce = rpc.ObtainResponse();
            yield return rpc.CallWait(Quavibex.Commands.ScenarioCollection.GetQuestRecords(), responce);

            // A primitive result counts as failure: an error is shown and the view is not changed.
            if (responce.result.IsPrimitive) {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "回想中にエラーが発生しました。");
                yield break;
            }
            var questRecords = responce.result.collection;

            // Keeps records whose quest_id text starts with "1" and is at most 8 characters long;
            // for example "10020001" is kept, while "20020001" and "100200010" are dropped.
            var parts = questRecords.FindAll(i => (i["quest_id"].ToString().Substring(0, 1) == "1" && i["quest_id"].ToString().Length <= 8));

            var sendData = new ScenarioCollectionMainView.Context(parts);
            SingletonComponent<ViewService>.Instance.ChangeView(sendData, null);
            // The main theme is started here because OnViewDidChange stopped all sound before the
            // movie.
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme, string.Empty, 0f);
        }
    }
}
