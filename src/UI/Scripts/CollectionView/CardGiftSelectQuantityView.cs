/*
 * Lets the player choose how many of one gift item to send, from 1 up to the gift's quantity, and
 * hands the choice back through a callback. OnViewDidLoad stores the Context, then Initialized
 * fills the icon and texts and wires every button. Each count change goes through Refresh, which
 * redraws the number and enables only the buttons that can still move the count. Send passes the
 * count to context.closeWindow and then removes the view; Close removes the view without calling
 * back.
 */
using LWF;
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
    public class CardGiftSelectQuantityView : ViewBase
    {
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private Button sendButton;
        [SerializeField]
        private Button countMinButton;
        [SerializeField]
        private Button countMinusButton;
        [SerializeField]
        private Button countPlusButton;
        [SerializeField]
        private Button countMaxButton;
        [SerializeField]
        private Text quantityText;
        [SerializeField]
        private Text itemNameText;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private CollectionGiftIcon giftIcon;

        /// <summary>
        /// Chosen amount; the handlers keep it between 1 and context.giftInfo.quantity.
        /// </summary>
        private int selectCount;
        /// <summary>
        /// Must be set before Initialized runs, since every handler reads giftInfo or closeWindow
        /// from it.
        /// </summary>
        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // context
            context = viewLoadEvent.GetContext<Context>();
            // 初期化
            Initialized();
            yield break;
        }

        private void Initialized()
        {
            // Starts at 1, the floor the handlers keep. Refresh is not called here, so the
            // quantity text and button states stay as laid out until the first count change.
            selectCount = 1;
            giftIcon.Setup(context.giftInfo, 0);
            giftIcon.SetButtonNoEnable();
            itemNameText.text = context.giftInfo.itemName;
            descriptionText.text = context.giftInfo.description;

            // 閉じるボタンコールバック
            this.closeButton.OnClickAsObservable().Subscribe(_ => OnClickCloseButton());
            // 送信ボタンコールバック
            this.sendButton.OnClickAsObservable().Subscribe(_ => OnClickSendButton());

            // 最小ボタンコールバック
            this.countMinButton.OnClickAsObservable().Subscribe(_ => OnClickMinButton());
            // 最大ボタンコールバック
            this.countMaxButton.OnClickAsObservable().Subscribe(_ => OnClickMaxButton());
            // マイナスコールバックを登録
            var onLongPointerDownMinus = this.countMinusButton.gameObject.AddComponent<ObservableLongPointerDownTrigger>();
            // Minus and plus listen to a long-pointer-down trigger added at runtime rather than to
            // OnClick, so they fire on whatever that trigger reports for a held press.
            onLongPointerDownMinus.OnLongPointerDownAsObservable().Subscribe(__ => OnClickMinusButton());
            // プラスコールバック
            var onLongPointerDownPlus = this.countPlusButton.gameObject.AddComponent<ObservableLongPointerDownTrigger>();
            onLongPointerDownPlus.OnLongPointerDownAsObservable().Subscribe(__ => OnClickPlusButton());
        }

        public void Refresh()
        {
            quantityText.text = selectCount.ToString();

            // Min and minus disable at the floor of 1, and plus and max disable once the count
            // reaches quantity. For example, quantity 3 with count 3 leaves min and minus on and
            // plus and max off.
            countMinButton.interactable = 1 < selectCount;
            countMinusButton.interactable = 1 < selectCount;
            countPlusButton.interactable = selectCount < context.giftInfo.quantity;
            countMaxButton.interactable = selectCount < context.giftInfo.quantity;
        }

        private void OnClickSendButton()
        {
            // The callback runs before RemoveSelf, so the caller gets the count while this view
            // still exists.
            context.closeWindow(selectCount);
            RemoveSelf();
        }

        private void OnClickCloseButton()
        {
            RemoveSelf();
        }

        private void OnClickMinButton()
        {
            selectCount = 1;
            Refresh();
        }

        private void OnClickMaxButton()
        {
            // Jumps straight to the gift's quantity, cast to int.
            selectCount = (int)context.giftInfo.quantity;
            Refresh();
        }

        private void OnClickMinusButton()
        {
            SingletonComponent<SoundService>.Instance.PlaySe("_10740001", SoundService.AudioSourceChannel.COMMON);
            // Math.Max stops the count going under 1; at 1 the sound still plays and the count
            // stays 1.
            selectCount = Math.Max(1, selectCount-1);
            Refresh();
        }

        private void OnClickPlusButton()
        {
            SingletonComponent<SoundService>.Instance.PlaySe("_10740001", SoundService.AudioSourceChannel.COMMON);
            // Math.Min caps the count at quantity, so with 5 of 5 the count stays 5.
            selectCount = Math.Min(selectCount+1, (int)context.giftInfo.quantity);
            Refresh();
        }

        /// <summary>
        /// Signature of the callback that receives the chosen count when Send is pressed.
        /// </summary>
        public delegate void OnCloseEvent(int quantity);

        /// <summary>
        /// Data from the opener: the gift being sent and the callback fired on Send.
        /// </summary>
        public class Context : ViewContext
        {
            public GiftGet giftInfo;
            public OnCloseEvent closeWindow;
        }
    }
}
