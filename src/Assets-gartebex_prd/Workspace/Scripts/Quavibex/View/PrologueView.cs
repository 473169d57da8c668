/*
 * Plays a timed prologue of six captioned scenes while a bundle preload runs in parallel, then
 * switches to DemoBattleView. OnViewDidLoad starts the music and the preload. OnViewDidAdd opens a
 * loading modal and starts the first animation step. Each SceneNActionM step starts tweens and
 * then either schedules the next step with a TweenNull delay or calls it directly. The view
 * changes only when completeAnim and completeLoad are both set, inside whichever of AnimeEnd or
 * OnCompleteLoad finds both true; the skip button appears only after loading and jumps straight to
 * AnimeEnd.
 */
using static Quavibex.Models.QuestStage;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    /// <summary>
    /// アニメーションの順番
    /// @li Scene1Action1
    /// @li Scene1Action2
    /// @li Scene1Action3
    /// @li Scene1Action4
    /// @li Scene1Action5
    /// @li Scene2Action1
    /// @li Scene2Action2
    /// @li Scene2Action3
    /// @li Scene2Action4
    /// @li Scene2Action5
    /// @li Scene2Action6
    /// @li Scene2Action7
    /// @li Scene2Action8
    /// @li Scene3Action1
    /// @li Scene3Action2
    /// @li Scene3Action3
    /// @li Scene3Action4
    /// @li Scene3Action5
    /// @li Scene3Action6
    /// @li Scene3Action7
    /// @li Scene3Action8
    /// @li Scene4Action1
    /// @li Scene4Action2
    /// @li Scene4Action3
    /// @li Scene4Action4
    /// @li Scene4Action5
    /// @li Scene4Action6
    /// @li Scene4Action7
    /// @li Scene4Action8
    /// @li Scene4Action9
    /// @li Scene5Action1
    /// @li Scene5Action2
    /// @li Scene5Action3
    /// @li Scene6Action1
    /// @li Scene6Action2
    /// @li Scene6Action3
    /// @li Scene6Action4
    /// </summary>
    public class PrologueView : ViewBase
    {
        #region const
        private static class Constants
        {
            public const int FlashFrameRate = 11;
        }
        #endregion

        /// <summary> ビュー表示コンテキスト </summary>
        public class Context : ViewContext
        {
            /// <summary>
            /// Set by whoever opens this view. OnViewDidLoad copies it into a field, and OnComplete
            /// forwards it unchanged to DemoBattleView.Context.
            /// </summary>
            public bool isDemoCollection;
        }

        #region UI 
        /// <summary> スキップボタン </summary>
        [SerializeField]
        private Button skipButton;

        /// <summary> 天一星屋外_画像 </summary>
        [SerializeField]
        private RawImage scene1Bg;
        /// <summary> シーン１のテキスト１ </summary>
        [SerializeField]
        private Image scene1Text1;
        /// <summary> シーン１のテキスト２ </summary>
        [SerializeField]
        private Image scene1Text2;
        /// <summary> シーン１のテキスト３ </summary>
        [SerializeField]
        private Image scene1Text3;
        /// <summary> シーン１のテキスト４ </summary>
        [SerializeField]
        private Image scene1Text4;
        /// <summary>
        /// These two materials are recoloured directly rather than tweened through a GameObject.
        /// Scene1Action1 resets them to opaque white, and OnUpdateFade fades them out during
        /// Scene1Action5.
        /// </summary>
        [SerializeField]
        private Material scene1Material1;
        [SerializeField]
        private Material scene1Material2;
        /// <summary> 天一星屋外_画像 </summary>
        [SerializeField]
        private RawImage scene2Bg;
        /// <summary> シーン２のテキスト１ </summary>
        [SerializeField]
        private Image scene2Text1;
        /// <summary> シーン２のテキスト２ </summary>
        [SerializeField]
        private Image scene2Text2;
        /// <summary> シーン２のテキスト３ </summary>
        [SerializeField]
        private Image scene2Text3;
        /// <summary> シーン２のテキスト４ </summary>
        [SerializeField]
        private Image scene2Text4;
        /// <summary> シーン２のテキスト５ </summary>
        [SerializeField]
        private Image scene2Text5;
        /// <summary> シーン２のテキスト６ </summary>
        [SerializeField]
        private Image scene2Text6;
        /// <summary> 天導衆_暗 </summary>
        [SerializeField]
        private RawImage scene3Bg1;
        /// <summary> 天導衆_明 </summary>
        [SerializeField]
        private RawImage scene3Bg2;
        /// <summary> シーン３のテキスト１ </summary>
        [SerializeField]
        private Image scene3Text1;
        /// <summary> シーン３のテキスト２ </summary>
        [SerializeField]
        private Image scene3Text2;
        /// <summary> シーン３のテキスト３ </summary>
        [SerializeField]
        private Image scene3Text3;
        /// <summary> シーン３のテキスト４ </summary>
        [SerializeField]
        private Image scene3Text4;
        /// <summary> シーン３のテキスト５ </summary>
        [SerializeField]
        private Image scene3Text5;
        /// <summary> 天一星屋外_画像 </summary>
        [SerializeField]
        private RawImage scene4Bg;
        /// <summary> 天一星屋外_黒 </summary>
        [SerializeField]
        private Image scene4Black;
        /// <summary> シーン４のテキスト１ </summary>
        [SerializeField]
        private Image scene4Text1;
        /// <summary> シーン４のテキスト２ </summary>
        [SerializeField]
        private Image scene4Text2;
        /// <summary> シーン４のテキスト３ </summary>
        [SerializeField]
        private Image scene4Text3;
        /// <summary> シーン４のテキスト４ </summary>
        [SerializeField]
        private Image scene4Text4;
        /// <summary> シーン４のテキスト５ </summary>
        [SerializeField]
        private Image scene4Text5;
        /// <summary> シーン４のテキスト６ </summary>
        [SerializeField]
        private Image scene4Text6;
        /// <summary> 天一星屋内_画像 </summary>
        [SerializeField]
        private RawImage scene5Bg;
        /// <summary> シーン５のテキスト１ </summary>
        [SerializeField]
        private Image scene5Text1;
        /// <summary> 黄家_画像 </summary>
        [SerializeField]
        private RawImage scene6Bg;
        /// <summary> シーン６のテキスト１ </summary>
        [SerializeField]
        private Image scene6Text1;
        /// <summary> シーン６のテキスト２ </summary>
        [SerializeField]
        private Image scene6Text2;

        #endregion

        #region フィールド
        /// <summary> 終わりか </summary>
        private bool completeAnim = false;
        /// <summary> 非同期リソースロードが完了したフラグ </summary>
        private bool completeLoad = false;
        /// <summary> デモ戦の種類が収集 </summary>
        private bool isDemoCollection = false;
        /// <summary> プロローグのBundleのロードヘルパー </summary>
        private PrologueBundleLoadHelper loadHelper = new PrologueBundleLoadHelper();
        #endregion

        #region Viewの継承メソッド

        /// <summary>
        /// View読み込み時の処理
        /// 画面が表示される前に見えない状態でセットアップする
        /// </summary>
        /// <param name="viewLoadEvent">View読み込みイベント</param>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.ScenarioSerious, string.Empty, 0f);

            // UIイベントハンドラーを設定
            this.skipButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.OnClickSkipButton();
            });
            // Stays hidden until OnCompleteLoad, so the skip button only appears once loading has
            // finished.
            this.skipButton.gameObject.SetActive(false);

            // Read once here and kept in a field for the transition in OnComplete.
            this.isDemoCollection = viewLoadEvent.GetContext<Context>().isDemoCollection;

            // The handler is attached before the load coroutine starts, so a completion raised by
            // the coroutine reaches OnCompleteLoad. OnCompleteLoad then detaches itself.
            this.loadHelper.CompleteLoadEvent += this.OnCompleteLoad;
            // The preload runs as a coroutine on this view alongside the animation. This method
            // does not wait for it, and yield break ends the load step at once.
            this.StartCoroutine(this.loadHelper.LoadWait());

            yield break;
        }

        /// <summary>
        /// Opens the loading modal, which OnCompleteLoad closes, and starts the animation chain in
        /// the same call. The animation therefore begins while the load may still be running.
        /// </summary>
        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            SingletonComponent<ModalService>.Instance.OpenLoading();

            this.Scene1Action1();
        }
        #endregion


        /// <summary>
        /// 演出終わったフラグを立てる。
        /// ロードも終わっていたらDemoBattleViewに遷移する
        /// </summary>
        private void AnimeEnd()
        {
            // If the animation ends before the bundles are loaded, a loading-tips modal covers the
            // wait. OnComplete closes it once loading also completes.
            if (!this.completeLoad)
            {
                SingletonComponent<ModalService>.Instance.OpenLoadingTips();
            }

            // The flag is set before OnComplete so that its check sees both conditions within this
            // same call.
            this.completeAnim = true;
            this.OnComplete();
        }

        /// <summary>
        /// 演出終わったフラグチェック。
        /// 終わったらDemoBattleViewに遷移する
        /// </summary>
        private void OnComplete()
        {
            // Both flags are required, and the call that finds them both true performs the
            // transition. If loading ends first, AnimeEnd switches the view; if the animation ends
            // first, OnCompleteLoad does.
            if (this.completeLoad && this.completeAnim)
            {
                SingletonComponent<ModalService>.Instance.CloseLoadingTips(false);
                // DemoBattleView receives the same isDemoCollection value this view was opened
                // with.
                SingletonComponent<ViewService>.Instance.ChangeView(new DemoBattleView.Context { isDemoCollection = this.isDemoCollection }, null);
            }
        }

        private void OnCompleteLoad()
        {

            // Detaches first, so a further raise of the completion event does not run this handler
            // again.
            this.loadHelper.CompleteLoadEvent -= this.OnCompleteLoad;
            SingletonComponent<ModalService>.Instance.CloseLoading(false);
            // Closes the modal opened in OnViewDidAdd and reveals skip. Any later skip press
            // therefore finds completeLoad already true.
            this.skipButton.gameObject.SetActive(true);

            // Set before OnComplete, which switches views right away if the animation has already
            // ended.
            this.completeLoad = true;
            this.OnComplete();
        }

        #region ボタン押下処理

        private void OnClickSkipButton()
        {
            // Because the button is visible only after loading, a skip goes through AnimeEnd
            // straight into the view change.
            this.AnimeEnd();
        }

        #endregion

        #region アニメーション

        /// <summary>
        /// Each step follows one pattern: it starts tweens on its own objects, then either adds a
        /// TweenNull on this view's GameObject, whose Then callback starts the next step, or calls
        /// the next step directly so both run together. Durations are written as x/550, and the
        /// float cast or f suffix matters: integer 750/550 would be 1 instead of about 1.36.
        /// </summary>
        private void Scene1Action1()
        {
            // Reset to opaque white because OnUpdateFade leaves both materials at alpha 0 by the
            // end of scene 1.
            scene1Material1.color = Color.white;
            scene1Material2.color = Color.white;
            // The background scales to 1.39 over 1500/550 ≈ 2.73. Meanwhile the first caption
            // moves to Y 10 and fades to alpha 1 over 750/550 ≈ 1.36, both with circular ease-out.
            Uween.TweenSXY.Add(scene1Bg.gameObject, (float)1500 / 550, 1.39f);
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene1Text1.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene1Text1.gameObject, 750 / 550f, 1));

            // The next caption starts 450/550 ≈ 0.82 after this one, while this one is still
            // animating, so the lines overlap. Scene 1's delays add up to 4500/550 ≈ 8.18 before
            // its fade-out.
            Uween.TweenNull.Add(this.gameObject, 450f / 550).Then(
                Scene1Action2);
        }

        private void Scene1Action2()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene1Text2.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene1Text2.gameObject, 750 / 550f, 1));

            Uween.TweenNull.Add(this.gameObject, 1000f / 550).Then(
                Scene1Action3);
        }

        private void Scene1Action3()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene1Text3.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene1Text3.gameObject, 750 / 550f, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene1Action4);
        }

        private void Scene1Action4()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene1Text4.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene1Text4.gameObject, 750 / 550f, 1));

            Uween.TweenNull.Add(this.gameObject, 2550f / 550).Then(
                Scene1Action5);
        }

        private void Scene1Action5()
        {
            // All scene 1 images fade to alpha 0 over 250/550 ≈ 0.45. Scene 2 starts in the same
            // call, so its background fades in while scene 1 fades out.
            float fadeTime = 250f / 550;

            Uween.TweenA.Add(scene1Bg.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene1Text1.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene1Text2.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene1Text3.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene1Text4.gameObject, fadeTime, 0);

            // iTween calls OnUpdateFade by name on this GameObject on each update, passing a value
            // that moves from 1 to 0. Renaming that method stops the material fade without a
            // compile error.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f,
                "time", fadeTime, "onupdate", "OnUpdateFade"));

            this.Scene2Action1();
        }

        /// <summary>
        /// Applies white with the given alpha to both scene 1 materials. It is reached only through
        /// the iTween onupdate hook set in Scene1Action5.
        /// </summary>
        private void OnUpdateFade(float value)
        {
            Color c = new Color(1, 1, 1, value);
            scene1Material1.color = c;
            scene1Material2.color = c;
        }

        /// <summary>
        /// アニメーション２番目 <br/>
        /// ６行文字フェードイン（１行目から） <br/>
        /// 全ての演出が終わったらフェードアウト <br/>
        /// </summary>
        private void Scene2Action1()
        {
            // Colour tweens to white and alpha to 1 over 1950/550 ≈ 3.55, while the first caption
            // is scheduled after only 500/550 ≈ 0.91.
            Uween.TweenC.Add(scene2Bg.gameObject, 1950f / 550, Color.white);
            Uween.TweenA.Add(scene2Bg.gameObject, 1950f / 550, 1);

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene2Action2);
        }



        private void Scene2Action2()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene2Text1.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene2Text1.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 550f / 550).Then(
                Scene2Action3);
        }

        private void Scene2Action3()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene2Text2.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene2Text2.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 950f / 550).Then(
                Scene2Action4);
        }

        private void Scene2Action4()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene2Text3.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene2Text3.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene2Action5);
        }

        private void Scene2Action5()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene2Text4.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene2Text4.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene2Action6);
        }

        private void Scene2Action6()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene2Text5.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene2Text5.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene2Action7);
        }

        private void Scene2Action7()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene2Text6.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene2Text6.gameObject, (float)750 / 550, 1));

            // The last caption holds for 3000/550 ≈ 5.45 before the scene fades. Scene 2's delays
            // add up to 6500/550 ≈ 11.8.
            Uween.TweenNull.Add(this.gameObject, 3000f / 550).Then(
                Scene2Action8);
        }

        private void Scene2Action8()
        {
            // As in Scene1Action5, the fade-out and the next scene begin together.
            float fadeTime = 250f / 550;
            Uween.TweenA.Add(scene2Bg.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene2Text1.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene2Text2.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene2Text3.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene2Text4.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene2Text5.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene2Text6.gameObject, fadeTime, 0);

            this.Scene3Action1();
        }

        /// <summary>
        /// アニメーション３番目 <br/>
        /// 暗い背景から明るい背景にフェード <br/>
        /// 文字５行フェードイン（１行目から） <br/>
        /// 全ての演出が終わったらフェードアウト <br/>
        /// </summary>
        private void Scene3Action1()
        {
            // The dark background is switched on instantly. The bright one fades in over it in
            // Scene3Action2, after 500/550 ≈ 0.91.
            this.scene3Bg1.gameObject.SetActive(true);
            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene3Action2);
        }

        private void Scene3Action2()
        {
            Uween.TweenA.Add(this.scene3Bg2.gameObject, 500f / 550, 1f);
            // Called directly, so the first caption starts together with the bright background's
            // 500/550 fade.
            this.Scene3Action3();
        }
        private void Scene3Action3()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene3Text1.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene3Text1.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene3Action4);
        }

        private void Scene3Action4()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene3Text2.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene3Text2.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene3Action5);
        }

        private void Scene3Action5()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene3Text3.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene3Text3.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 1000f / 550).Then(
                Scene3Action6);
        }

        private void Scene3Action6()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene3Text4.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene3Text4.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene3Action7);
        }

        private void Scene3Action7()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene3Text5.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene3Text5.gameObject, (float)750 / 550, 1));

            // The last caption of scene 3 holds for 2700/550 ≈ 4.91.
            Uween.TweenNull.Add(this.gameObject, 2700f / 550).Then(
                Scene3Action8);
        }

        private void Scene3Action8()
        {
            // The dark background is switched off at once, and only the bright one is faded. Scene
            // 3's delays add up to 5700/550 ≈ 10.4.
            this.scene3Bg1.gameObject.SetActive(false);
            float fadeTime = 250f / 550;
            Uween.TweenA.Add(this.scene3Bg2.gameObject, fadeTime, 0);

            Uween.TweenA.Add(scene3Text1.gameObject, fadeTime, 0);

            Uween.TweenA.Add(scene3Text2.gameObject, fadeTime, 0);

            Uween.TweenA.Add(scene3Text3.gameObject, fadeTime, 0);

            Uween.TweenA.Add(scene3Text4.gameObject, fadeTime, 0);

            Uween.TweenA.Add(scene3Text5.gameObject, fadeTime, 0);

            this.Scene4Action1();
        }

        /// <summary>
        /// アニメーション４番目 <br/>
        /// 暗幕を掛けて３行文字フェードイン（１行目から） <br/>
        /// 暗幕と文字をフェードアウト <br/>
        /// 次の３行文字フェードイン（４行目から） <br/>
        /// 全ての演出が終わったらフェードアウト <br/>
        /// </summary>
        private void Scene4Action1()
        {
            // The background and the overlay are switched on together. The overlay's alpha then
            // rises to 0.6 over 2650/550 ≈ 4.82 beneath the first three captions.
            this.scene4Bg.gameObject.SetActive(true);
            this.scene4Black.gameObject.SetActive(true);

            Uween.TweenA.Add(this.scene4Black.gameObject, 2650f / 550, 0.6f);

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene4Action2);
        }

        private void Scene4Action2()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene4Text1.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene4Text1.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 1000f / 550).Then(
                Scene4Action3);
        }

        private void Scene4Action3()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene4Text2.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene4Text2.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene4Action4);
        }

        private void Scene4Action4()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene4Text3.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene4Text3.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 1500f / 550).Then(
                Scene4Action5);
        }

        private void Scene4Action5()
        {
            float fadeTime = 250f / 550;
            // The overlay and the first three captions fade out. Captions 4 to 6 follow 500/550 ≈
            // 0.91 later.
            Uween.TweenA.Add(scene4Black.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene4Text1.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene4Text2.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene4Text3.gameObject, fadeTime, 0);

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene4Action6);
        }

        private void Scene4Action6()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene4Text4.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene4Text4.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene4Action7);
        }

        private void Scene4Action7()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene4Text5.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene4Text5.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene4Action8);
        }

        private void Scene4Action8()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene4Text6.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene4Text6.gameObject, (float)750 / 550, 1));

            // The last caption holds for 3000/550 ≈ 5.45 before the scene ends.
            Uween.TweenNull.Add(this.gameObject, 3000f / 550).Then(
                Scene4Action9);
        }

        private void Scene4Action9()
        {
            this.scene4Bg.gameObject.SetActive(false);
            float fadeTime = 250f / 550;
            Uween.TweenA.Add(this.scene4Bg.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene4Text4.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene4Text5.gameObject, fadeTime, 0);
            Uween.TweenA.Add(scene4Text6.gameObject, fadeTime, 0);

            // Scene 5 starts after only 50/550 ≈ 0.09. Scene 4's delays add up to 8050/550 ≈ 14.6.
            Uween.TweenNull.Add(this.gameObject, 50f / 550).Then(
                Scene5Action1);
        }

        /// <summary>
        /// アニメーション５番目 <br/>
        /// 1行文字フェードイン <br/>
        /// 全ての演出が終わったらフェードアウト <br/>
        /// </summary>
        private void Scene5Action1()
        {
            // The background is switched on with no tween of its own here. Its caption follows
            // after 700/550 ≈ 1.27.
            this.scene5Bg.gameObject.SetActive(true);
            Uween.TweenNull.Add(this.gameObject, 700f / 550).Then(
                Scene5Action2);
        }

       private void Scene5Action2()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene5Text1.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene5Text1.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 2250f / 550).Then(
                Scene5Action3);
        }

        private void Scene5Action3()
        {
            // The background and the caption fade out with circular ease-out over different
            // lengths, 450/550 ≈ 0.82 and 200/550 ≈ 0.36. Scene 6 starts in this same call.
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(this.scene5Bg.gameObject, 450f / 550, 0));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(this.scene5Text1.gameObject, 200f / 550, 0));

            this.Scene6Action1();
        }

        /// <summary>
        /// アニメーション６番目 <br/>
        /// 文字２行フェードイン <br/>
        /// 全ての演出が終わったらフェードアウト <br/>
        /// </summary>
        private void Scene6Action1()
        {
            // Switched on while scene 5 is still fading. The first caption waits 950/550 ≈ 1.73.
            this.scene6Bg.gameObject.SetActive(true);
            Uween.TweenNull.Add(this.gameObject, 950f / 550).Then(
                Scene6Action2);
        }

        private void Scene6Action2()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene6Text1.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene6Text1.gameObject, (float)750 / 550, 1));

            Uween.TweenNull.Add(this.gameObject, 500f / 550).Then(
                Scene6Action3);
        }

        private void Scene6Action3()
        {
            Uween.Circular.EaseOutCirc(Uween.TweenY.Add(scene6Text2.gameObject, (float)750 / 550, 10));
            Uween.Circular.EaseOutCirc(Uween.TweenA.Add(scene6Text2.gameObject, (float)750 / 550, 1));

            // The second caption holds for 2250/550 ≈ 4.09 before the closing fade.
            Uween.TweenNull.Add(this.gameObject, 2250f / 550).Then(
                Scene6Action4);
        }

        private void Scene6Action4()
        {
            Uween.TweenA.Add(this.scene6Bg.gameObject, 250f / 550, 0);
            Uween.TweenA.Add(this.scene6Text1.gameObject, 250f / 550, 0);
            Uween.TweenA.Add(this.scene6Text2.gameObject, 250f / 550, 0);

            // The final delay equals the 250/550 fade, so AnimeEnd runs as the last images reach
            // alpha 0. All scheduled delays from Scene1Action1 add up to 31650/550 ≈ 57.5 before
            // AnimeEnd, unless skip is pressed first.
            Uween.TweenNull.Add(this.gameObject, 250f / 550).Then(
                    this.AnimeEnd);
        }
        #endregion

    }
}
