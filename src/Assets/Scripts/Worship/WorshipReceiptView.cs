/*
 * Confirmation view for receiving one figurine. When loaded, it fills the icon, name and
 * description from the context's figurine. OK then runs onCloseEvent if one is set and removes the
 * view, while Back only removes it.
 */
namespace Quavibex {

    using System;
    using System.Collections;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    using UniRx;


    using Uween;

    public class WorshipReceiptView : ViewBase
    {
        public class Context : ViewContext {
            public OnCloseWindow onCloseEvent;
            /// <summary>
            /// Required: Initialized reads it without a null check.
            /// </summary>
            public Quavibex.Models.Figurine figurine;
        }

        public delegate void OnCloseWindow();

        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Button backButton;

        [SerializeField]
        private Image itemImage;
        [SerializeField]
        private Text itemNameText;
        [SerializeField]
        private Text itemDescriptionText;

        private Context context;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            context = viewLoadEvent.GetContext<Context>();

            Initialized();

            yield break;
        }

        private void Initialized() {
            // iconId is a string and must parse as an integer; otherwise int.Parse throws, and the
            // buttons below are never wired.
            itemImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath(int.Parse(context.figurine.iconId)), BundleCacheLevel.MIN, false);
            itemNameText.text = context.figurine.figurineName;
            itemDescriptionText.text = context.figurine.description;

            okButton.OnClickAsObservable().Subscribe(_ => OnClicOkButton());
            backButton.OnClickAsObservable().Subscribe(_ => OnClickBackButton());
        }

        private void OnClicOkButton() {
            if (context.onCloseEvent.IsNotNull()) {
                context.onCloseEvent();
            }

            RemoveSelf();
        }

        private void OnClickBackButton() {
            RemoveSelf();
        }
    }
}
