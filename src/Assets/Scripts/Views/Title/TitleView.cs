/*
 * Runs the title screen. On load it starts four LWF players, shows black and white overlays and
 * fills in the version text; Start then plays a timed chain of tweens, AnimeScene1 to AnimeScene4,
 * each scheduling the next with TweenNull. Only the last step enables and wires the start button
 * and, on SP, shows the data link and cache clear buttons. A start click disables the button,
 * plays the card's voice if voice loading is on, and starts the game through Engine, whose
 * callback enables the button again.
 */
using System.Collections;
using LWF;
using Uween;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class TitleView : ViewBase
    {
        private static class Constants
        {
            public const int FlashFrameRate = 30;
        }

        public class Context : ViewContext
        {
            public int cardId;
        }

        [SerializeField]
        Button startButton;

        [SerializeField]
        Button dataLinkButton;

        [SerializeField]
        Button cacheClearButton;

        [SerializeField]
        UILWFPlayer backLwf;

        [SerializeField]
        UILWFPlayer centerMcLwf;

        [SerializeField]
        UILWFPlayer frontLwf;

        [SerializeField]
        UILWFPlayer sakuraLwf;

        [SerializeField]
        GameObject blackImage;

        [SerializeField]
        GameObject whiteImage;

        [SerializeField]
        Text versionText;

        [SerializeField]
        Text progressText;

        int cardId;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var context = viewLoadEvent.GetContext<Context>();
            // The card id is kept for the voice played on start.
            cardId = context.cardId;

            backLwf.Load();
            centerMcLwf.Load();
            frontLwf.Load();
            sakuraLwf.Load();

            blackImage.SetActive(true);
            whiteImage.SetActive(true);

            // The authored text is the format string, so its {0} is replaced by the configured
            // version.
            versionText.text = string.Format(versionText.text, ConfigService.Instance.General.Version);
            progressText.text = string.Empty;

            dataLinkButton.gameObject.SetActive(false);
            cacheClearButton.gameObject.SetActive(false);

            // The white overlay is active but made transparent at once, ready to fade in during
            // AnimeScene1.
            TweenA.Add(whiteImage, 0f, 0f);

            yield break;
        }

        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.Title);
        }

        void Start()
        {
            // Waits about 1.43 seconds before the first scene.
            TweenNull.Add(this.gameObject, 1.4333333f).Then(AnimeScene1);
        }

        void OnClickStartButton()
        {
            if (SingletonComponent<AssetBundleService>.Instance.IsLoadVoice)
            {
                SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(cardId);
            }

            SingletonComponent<Engine>.Instance.StartGame(() =>
            {
                startButton.interactable = true;
            });
        }

        void OnProgressLoad(float progress)
        {
            progressText.text = string.Format("初回読込 {0} %", Mathf.RoundToInt(progress * 100f));
        }

        void OnCompleteLoad()
        {
            OnProgressLoad(1f);
        }

        void SetUpSpButton ()
        {
            dataLinkButton.gameObject.SetActive (true);
            dataLinkButton.OnClickAsObservable().Subscribe(_ => OnClickDataLinkButton());
            // With guest mode enabled and no guest yet, the cache clear button stays hidden and
            // gets no click handler.
            if (SingletonComponent<GuestService> .Instance.Enabled && !SingletonComponent<GuestService>.Instance.Exists)
            {
                cacheClearButton.gameObject.SetActive (false);
            } else
            {
                cacheClearButton.gameObject.SetActive (true);
                cacheClearButton.OnClickAsObservable().Subscribe(_ => OnClickCacheClearButton());
            }
        }

        void OnClickDataLinkButton()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new GuestLinkageView.Context());
        }

        void OnClickCacheClearButton()
        {
            var context = new CacheConfirmationPopup.Context();
            // Runs when the popup calls OnCloseEvent: the title view is removed and the engine
            // restarted with true.
            context.OnCloseEvent = () =>
            {
                SingletonComponent<ViewService>.Instance.RemoveView(this, true);
                Engine.Restart(true);
            };
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        #region Animation

        void AnimeScene1()
        {
            // Black fades out while white fades in over about a sixth of a second, and the next
            // scene starts after the same delay.
            TweenA.Add(blackImage, 0.16666667f, 0f);
            TweenA.Add(whiteImage, 0.16666667f, 1f);

            TweenNull.Add(this.gameObject, 0.16666667f).Then(AnimeScene2);
        }

        void AnimeScene2()
        {
            // White fades out over about 0.87 s, and the next scene waits about 1.13 s, which
            // leaves a pause after the fade.
            TweenA.Add(whiteImage.gameObject, 0.8666667f, 0f);

            TweenNull.Add(this.gameObject, 1.1333333f).Then(AnimeScene3);
        }

        void AnimeScene3()
        {
            TweenA.Add(startButton.gameObject, 0.3f, 1f);

            TweenNull.Add(this.gameObject, 0.3f).Then(AnimeScene4);
        }

        void AnimeScene4()
        {
            startButton.interactable = true;
            // The button disables itself on click, so it cannot start the game twice before
            // StartGame calls back.
            startButton.OnClickAsObservable().Subscribe(_ =>
            {
                startButton.interactable = false;
                OnClickStartButton();
            });

            if (ConfigService.Instance.General.IsSP()) SetUpSpButton ();
        }

        #endregion Animation
    }
}
