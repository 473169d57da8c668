/*
 * Plays the expedition result animation. Setup loads the LWF movie, and on its first render the
 * "deck" child is kept and playback stops. StartMovie then jumps that child to the "deck{n}"
 * label, plays, and counts enterFrame callbacks, calling the finish callback after 49. Setup must
 * run before StartMovie so that the callback is set.
 */
namespace Quavibex
{
    using System.Collections;
    using UnityEngine;
    using LWF;
    using System;

    public class ExpeditionResultMovie : MonoBehaviour
    {
        [SerializeField]
        UILWFPlayer lwfPlayer;

        LWF.Movie deckMovie;

        int playDeckNo;

        private bool isLoad;
        private bool isMovie;
        private int frameCount;

        Action finishAnimationEvent;

        void Awake()
        {
            isLoad = false;
            playDeckNo = 1;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="finishAnimationEvent">終了時の処理</param>
        public void Setup(Action finishAnimationEvent)
        {
            this.finishAnimationEvent = finishAnimationEvent;
            lwfPlayer.Load((movieObj) =>
            {
                OnLoadLwfPlayer(movieObj);
            });
        }

        /// <summary>
        /// Calls made while a movie is playing are ignored; the movie is loaded here as well if
        /// loading has not finished.
        /// </summary>
        public void StartMovie(int playDeckNo)
        {
            if (this.isMovie) return;
            
            this.playDeckNo = playDeckNo;
            this.isMovie = true;

            if (this.isLoad == false)
            {
                lwfPlayer.Load((movieObj) =>
                {
                    OnLoadLwfPlayer(movieObj);
                });
            }
            //アニメーションの起動
            StartCoroutine(PlayMovie());
        }

        /// <summary>
        /// アニメーション開始処理
        /// </summary>
        public IEnumerator PlayMovie()
        {
            //移動中
            while (isLoad == false)
            {
                // Polls every 0.01 seconds until the render handler has found deckMovie and set
                // isLoad.
                yield return new WaitForSeconds(0.01f);
            }

            this.frameCount = 0;
            // Example: playDeckNo 2 jumps to the label "deck2".
            deckMovie.GotoAndStop(string.Format("deck{0}", playDeckNo.ToString()));

            lwfPlayer.Play();

            // The old handler is cleared first so the frames are not counted twice.
            lwfPlayer.CurrentMovie.ClearEventHandler("enterFrame");
            lwfPlayer.CurrentMovie.AddEventHandler("enterFrame", UpdateAnimation);
        }

        //ムービーが開いた時
        void OnLoadLwfPlayer(LWF.Movie movieObj)
        {
            LWF.Object lwfObject = (LWF.Object)lwfPlayer.CurrentMovie;

            // The handler removes itself on the first render, so it runs once per load.
            lwfObject.lwf._root.AddEventHandler("render", movie => {
                ((LWF.Object)movie).lwf._root.ClearEventHandler("render");
                deckMovie = ((LWF.Object)movie).lwf.SearchMovieInstance("deck");
                lwfPlayer.Stop();
                isLoad = true;
            });
        }

        /// <summary>
        /// アニメーション中の処理
        /// </summary>
        void UpdateAnimation(LWF.Movie movie)
        {
            if (this.isMovie == false) return;

            this.frameCount++;

            // Setting isMovie to false here makes later frames return early, so the finish
            // callback runs once per StartMovie.
            if(this.frameCount >= 49)
            {
                this.isMovie = false;
                if (this.finishAnimationEvent != null)
                {
                    this.finishAnimationEvent();
                }
            }
        }
    }
}
