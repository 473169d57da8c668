/*
 * Plays a thank-you scene from a card character after a gift. OnViewDidLoad shows the character by
 * card id, waits frame by frame until it has loaded, and preloads three sound effects. Initialized
 * then fills the message and name, sets a joyful face, plays the first sound and, after 1.5
 * seconds, ShowWhiteOutAfter turns on the after-whiteout objects and moves three elements to fixed
 * heights. Another 0.5 seconds later the other two sounds play, so they start 2 seconds after
 * Initialized.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Uween;
using Quavibex.Models;

namespace Quavibex
{
    public class CardGiftLotteryView : ViewBase
    {
        /// <summary>
        /// Context.
        /// </summary>
        public class Context : ViewContext
        {
            public OnCloseWindow closeWindow;

            public GiftGive.EventMessageInfo messageInfo;
        }

        /// <summary>
        /// Constants.
        /// </summary>
        private static class Constants
        {
            // アニメーション用
            public const float FloweAnimePosY = -41;
            public const float UiCharacterPosY = -279;
            public const float FadePosY = 123;
        }

        public delegate void OnCloseWindow();

        /// <summary>
        /// Every object in this array is switched on at the whiteout step.
        /// </summary>
        [SerializeField] private GameObject[] whiteOutAfters;

        [SerializeField] private GameObject flowerAnime;

        [SerializeField] private GameObject fade;

        [SerializeField] private Button closeButton;

        [SerializeField] private UICharacter uiCharacter;

        [SerializeField] private Text messageText;
        
        [SerializeField] private Text nameText;

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();
            // The card id is cast to int for UICharacter.
            this.uiCharacter.ShowCharacter((int)this.context.messageInfo.cardId);

            while (!this.uiCharacter.CheckLoad())
            {
                yield return null;
            }
            // These are the same three sound keys played later, loaded before the first of them is
            // used.
            SingletonComponent<SoundService>.Instance.AddLoadSe(
                "_10220001",
                "_10160001",
                "_10840001");
            
            this.Initialized();
        }


        private void Initialized()
        {
            this.messageText.text = this.context.messageInfo.message;
            // A fixed suffix is appended to the sender's card name.
            this.nameText.text = this.context.messageInfo.cardName + " より";
            this.uiCharacter.ChangePattern(FacePattern.Joy);

            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnClickCloseButton());

            // TweenNull works as a 1.5 second timer on this object before the next step runs.
            TweenNull.Add(this.gameObject, 1.5f).Then(ShowWhiteOutAfter);

            SingletonComponent<SoundService>.Instance.PlaySe("_10220001", SoundService.AudioSourceChannel.COMMON, null);

        }


        /// <summary>
        /// The close callback runs before RemoveSelf, the same order as in the level-up view.
        /// </summary>
        private void OnClickCloseButton()
        {
            if (this.context.closeWindow != null)
                this.context.closeWindow();

            RemoveSelf();
        }

        private void ShowWhiteOutAfter()
        {
            foreach (var white in whiteOutAfters)
            {
                white.SetActive(true);
            }

            // アニメを出す
            this.flowerAnime.transform.localPosition = new Vector3(
                this.flowerAnime.transform.localPosition.x, 
                Constants.FloweAnimePosY, 
                this.flowerAnime.transform.localPosition.z);

            this.uiCharacter.transform.localPosition = new Vector3(
                this.uiCharacter.transform.localPosition.x,
                Constants.UiCharacterPosY,
                this.uiCharacter.transform.localPosition.z);

            this.fade.transform.localPosition = new Vector3(
                this.fade.transform.localPosition.x,
                Constants.FadePosY,
                this.fade.transform.localPosition.z);

            TweenNull.Add(this.gameObject, 0.5f).Then(PlaySe);
        }

        private void PlaySe()
        {
            SingletonComponent<SoundService>.Instance.PlaySe("_10160001", SoundService.AudioSourceChannel.COMMON, null);
            SingletonComponent<SoundService>.Instance.PlaySe("_10840001", SoundService.AudioSourceChannel.COMMON, null);
        }
    }
}
