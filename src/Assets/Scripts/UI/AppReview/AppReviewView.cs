/*
 * Shows a review-request dialog whose two text lines are chosen by a review type and an optional
 * name value, then records the player's choice in save data before closing. OnViewDidLoad reads
 * the Context passed with the load event, wires the three buttons, and fills the texts through
 * SetMessage. The review button always sets the "SpAppReview" save value to 1, saves, and then
 * opens the review URL from config. The no-review and close buttons set that value only when the
 * toggle is on, but they save either way. Both paths show a loading modal around the save, then
 * invoke the context's OnClose before removing the view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
    public class AppReviewView : ViewBase
    {
        public class Context : ViewContext
        {
            public AppReviewType ReviewType;
            public string Value;
            /// <summary>
            /// Defaults to an empty lambda so Close can invoke it without a null check; a caller
            /// that assigns null here would make Close throw.
            /// </summary>
            public UnityEngine.Events.UnityAction OnClose = () => { };
        }

        /// <summary>
        /// Assigned in OnViewDidLoad before any button is wired, so every click handler can rely on
        /// it being set.
        /// </summary>
        private Context context;
        
        [SerializeField] private Text mainText;
        [SerializeField] private Text subText;
        [SerializeField] private Button reviewButton;
        [SerializeField] private Button noReviewButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private Toggle displayAgainToggle;
        
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();

            reviewButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnReview();
            });

            noReviewButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnCancel();
            });

            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnCancel();
            });
            
            SetMessage(context.ReviewType, context.Value);
            yield break;
        }

        /// <summary>
        /// Value is inserted only for CardQuestClear and CardLove, and CardLove uses it only in the
        /// main line. Any other type leaves both labels empty, because main and sub start as empty
        /// strings and no case assigns them.
        /// </summary>
        public void SetMessage(AppReviewType reviewType, string value)
        {
            var main = string.Empty;
            var sub = string.Empty;
            
            switch (reviewType)
            {
                case AppReviewType.GetCard:
                    main = "転生した神代八傑の加入おめでとうございます！";
                    sub = "転生した神代八傑はとても強力な英傑です。\n物語にも大きく関わりますので是非育ててみて下さい！";
                    break;
                case AppReviewType.QuestClear:
                    main = "本編討伐２章完了ありがとうございます！";
                    sub = "まだまだタケミカヅチの物語は続きますのでお楽しみに！\n２章の最後で仲間になったネコマタもよろしくお願いいたしますね";
                    break;
                case AppReviewType.CardQuestClear:
                    main = $"{value}の英傑伝承２話完了ありがとうございます！";
                    sub = $"{value}とさらに仲を深めるなど、\n今後も楽しんでいただければ幸いです！";
                    break;
                case AppReviewType.CardLove:
                    main = $"{value}の親愛度５０達成ありがとうございます！";
                    sub = "開放されたボイスなどがございますので、今後も楽しんでいただければ幸いです！";
                    break;
            }

            mainText.text = main;
            subText.text = sub;
        }

        private void OnReview()
        {
            StartCoroutine(Review());
        }

        private IEnumerator Review()
        {
            // The loading modal covers the save coroutine, and the URL opens only after the save
            // has finished, so the flag is already stored when the player leaves for the review
            // page.
            SingletonComponent<ModalService>.Instance.OpenLoading();
            SingletonComponent<SaveDataService>.Instance.SetValue("SpAppReview", 1);
            yield return SingletonComponent<SaveDataService>.Instance.Save();
            
            Application.OpenURL(ConfigService.Instance.General.AppReviewUrl);
            SingletonComponent<ModalService>.Instance.CloseLoading(false);
            Close();
        }

        private void OnCancel()
        {
            StartCoroutine(Cancel());
        }

        private IEnumerator Cancel()
        {
            SingletonComponent<ModalService>.Instance.OpenLoading();
            // With the toggle on, this writes the same flag the review path writes; with it off,
            // Save still runs but this view changes nothing.
            if (displayAgainToggle.isOn)
            {
                SingletonComponent<SaveDataService>.Instance.SetValue("SpAppReview", 1);
            }
            yield return SingletonComponent<SaveDataService>.Instance.Save();
            SingletonComponent<ModalService>.Instance.CloseLoading(false);
            Close();
        }
        
        /// <summary>
        /// The caller's callback runs before the view removes itself.
        /// </summary>
        private void Close()
        {
            context.OnClose.Invoke();
            RemoveSelf();
        }
    }
}
