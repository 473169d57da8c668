/*
 * A debug menu that lists many screens and test actions as buttons. OnViewDidLoad subscribes each
 * serialized button to its own handler. The handlers with bodies pass a new Context of the target
 * view type to ViewService.ChangeView, which swaps the current view for that screen. Two handlers
 * show an error through ErrorService with code -1: one calls it directly, and the other calls it
 * after catching a thrown exception. The view holds no state beyond the button references.
 */
using System.Collections;
using Quavibex.Development;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class DebugMenuView : ViewBase
    {
        /// <summary>
        /// Has no fields, so opening this menu needs no parameters; its load ignores the event's
        /// context.
        /// </summary>
        public class Context : ViewContext
        {
        }

        /// <summary>
        /// These are assigned in the Unity inspector. Each one is subscribed in OnViewDidLoad, so
        /// each must be set before the view loads.
        /// </summary>
        [SerializeField] private Button closeButton;
        [SerializeField] private Button changeFrameRateButton;
        [SerializeField] private Button testLWFButton;
        [SerializeField] private Button sampleButton;
        [SerializeField] private Button debugGuestIdSettingButton;
        [SerializeField] private Button deleteChacheButton;
        [SerializeField] private Button paymentTestButton;
        [SerializeField] private Button linkageButton;
        [SerializeField] private Button openingMovieButton;
        [SerializeField] private Button assetLoadButton;
        [SerializeField] private Button titleButton;
        [SerializeField] private Button homeButton;
        [SerializeField] private Button allUnitButton;
        [SerializeField] private Button talkButton;
        [SerializeField] private Button battleButton;
        [SerializeField] private Button battleResultButton;
        [SerializeField] private Button gachaButton;
        [SerializeField] private Button mailBoxButton;
        [SerializeField] private Button cardSaleBulkButton;
        [SerializeField] private Button skillCheckerButton;
        [SerializeField] private Button GiftButton;
        [SerializeField] private Button PrologueButton;
        [SerializeField] private Button loadingButton;
        [SerializeField] private Button errorButton;
        [SerializeField] private Button error2Button;
        [SerializeField] private Button worshipButton;

        /// <summary>
        /// Only wires up click handlers. It ends with yield break, so the coroutine finishes at
        /// once with no waiting.
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // One subscription per button. A handler that is added also needs its field assigned
            // on the prefab and a matching line here.
            closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
            changeFrameRateButton.OnClickAsObservable().Subscribe(_ => OnClickChangeFrameRateButton());
            testLWFButton.OnClickAsObservable().Subscribe(_ => OnClickTestLWFButton());
            sampleButton.OnClickAsObservable().Subscribe(_ => OnClickSampleButton());
            debugGuestIdSettingButton.OnClickAsObservable().Subscribe(_ => OnClickDebugGuestIdSettingButton());
            deleteChacheButton.OnClickAsObservable().Subscribe(_ => OnClickDeleteChaCheButton());
            paymentTestButton.OnClickAsObservable().Subscribe(_ => OnClickPaymentTestButton());
            linkageButton.OnClickAsObservable().Subscribe(_ => OnClickLinkageButton());
            openingMovieButton.OnClickAsObservable().Subscribe(_ => OnClickOpeningMovieButton());
            assetLoadButton.OnClickAsObservable().Subscribe(_ => OnClickAssetLoadButton());
            titleButton.OnClickAsObservable().Subscribe(_ => OnClickTitleButton());
            homeButton.OnClickAsObservable().Subscribe(_ => OnClickHomeButton());
            allUnitButton.OnClickAsObservable().Subscribe(_ => OnClickAllUnitButton());
            talkButton.OnClickAsObservable().Subscribe(_ => OnClickTalkButton());
            battleButton.OnClickAsObservable().Subscribe(_ => OnClickBattleButton());
            battleResultButton.OnClickAsObservable().Subscribe(_ => OnClickBattleResultButton());
            gachaButton.OnClickAsObservable().Subscribe(_ => OnClickGachaButton());
            mailBoxButton.OnClickAsObservable().Subscribe(_ => OnClickMailBoxButton());
            cardSaleBulkButton.OnClickAsObservable().Subscribe(_ => OnClickCardSaleBulkButton());
            skillCheckerButton.OnClickAsObservable().Subscribe(_ => OnClickSkillCheckerButton());
            GiftButton.OnClickAsObservable().Subscribe(_ => OnClickGiftButton());
            PrologueButton.OnClickAsObservable().Subscribe(_ => OnClickPrologueButton());
            loadingButton.OnClickAsObservable().Subscribe(_ => OnClickLoadingButton());
            errorButton.OnClickAsObservable().Subscribe(_ => OnClickErrorButton());
            error2Button.OnClickAsObservable().Subscribe(_ => OnClickError2Button());
            worshipButton.OnClickAsObservable().Subscribe(_ => OnClickWorshipButton());

            yield break;
        }

        private void OnClickCloseButton()
        {
        }

        private void OnClickChangeFrameRateButton()
        {
        }

        private void OnClickTestLWFButton()
        {
        }

        private void OnClickSampleButton()
        {
        }

        private void OnClickDebugGuestIdSettingButton()
        {
        }

        private void OnClickDeleteChaCheButton()
        {
        }

        private void OnClickPaymentTestButton()
        {
            // This "payment test" entry opens MagicView. It passes a Context with no close
            // callback set.
            SingletonComponent<ViewService>.Instance.ChangeView(new MagicView.Context());
        }

        private void OnClickLinkageButton()
        {
        }

        private void OnClickOpeningMovieButton()
        {
            // Unlike DebugLoginView, which passes a view name string, the menu picks its target by
            // passing a typed Context instance.
            SingletonComponent<ViewService>.Instance.ChangeView(new MovieView.Context());
        }

        private void OnClickAssetLoadButton()
        {
        }

        private void OnClickTitleButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new TitleView.Context());
        }

        private void OnClickHomeButton()
        {
            // Opens HomeView with a default Context, so any fields the home view reads from its
            // context keep their default values.
            SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
        }

        private void OnClickAllUnitButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new AllUnitView.Context());
        }

        private void OnClickTalkButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new TalkView.Context());
        }

        private void OnClickBattleButton()
        {
            // The battle entry opens TestSelectView, not a battle view directly.
            SingletonComponent<ViewService>.Instance.ChangeView(new TestSelectView.Context());
        }

        private void OnClickBattleResultButton()
        {
            // QuestResultView is opened with an empty Context, so it gets no result data from this
            // menu.
            SingletonComponent<ViewService>.Instance.ChangeView(new QuestResultView.Context());
        }

        private void OnClickGachaButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new GachaView.Context());
        }

        private void OnClickMailBoxButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new MailBoxView.Context());
        }

        private void OnClickCardSaleBulkButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new CardSaleBulkView.Context());
        }

        private void OnClickSkillCheckerButton()
        {
            // SkillChecker is passed a Context the same way as the views, so it is opened through
            // the same ChangeView path.
            SingletonComponent<ViewService>.Instance.ChangeView(new SkillChecker.Context());
        }

        private void OnClickGiftButton()
        {
            // The gift entry opens CardGiftSelectCardView.
            SingletonComponent<ViewService>.Instance.ChangeView(new CardGiftSelectCardView.Context());
        }

        private void OnClickPrologueButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new PrologueView.Context());
        }

        private void OnClickLoadingButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new LoadingView.Context());
        }

        private void OnClickErrorButton()
        {
            // Shows an error through ErrorService with code -1 directly, without any exception
            // involved.
            SingletonComponent<ErrorService>.Instance.ShowError(-1);
        }

        private void OnClickError2Button()
        {
            // 意図的な例外起こしているのでキャッチされる
            try
            {
                GameObject obj = null;
                // Calling SetActive on a null reference throws NullReferenceException. The catch
                // below handles it, so the frame goes on running.
                obj.SetActive(false);
            }
            catch (System.Exception)
            {
                // The exception is discarded, and the same ShowError(-1) call as the plain error
                // button is made.
                SingletonComponent<ErrorService>.Instance.ShowError(-1);
            }
        }

        private void OnClickWorshipButton()
        {
            // Opens WorshipView through the same ChangeView path as the other menu entries.
            SingletonComponent<ViewService>.Instance.ChangeView(new WorshipView.Context());
        }

        private void OpenQuestResultLevelUpView()
        {
        }

        private IEnumerator OpenLovePopup()
        {
            yield break;
        }
    }
}
