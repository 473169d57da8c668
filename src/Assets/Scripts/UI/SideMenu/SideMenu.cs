/*
 * Slides the SuperMenu panel between two local X positions while fading a dimming background, and
 * swaps the menu button's sprite to match. Start moves the object last among its siblings, hides
 * the background at zero alpha, and passes this instance to SideMenuButton and SuperMenu so they
 * can call back into it. isOpen changes only in tween completion callbacks, so during the 0.2
 * second slide it still reports the previous state, and SideMenuButton reads it to choose a
 * direction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using System.Collections.Generic;

namespace Quavibex
{
    [DisallowMultipleComponent]
    public class SideMenu : MonoBehaviour
    {
        public static class Constants
        {
            /// <summary>
            /// These are the tween targets, and SideMenuButton clamps dragged positions to the
            /// range between them.
            /// </summary>
            public const float ClosePositionX = -448.0f;
            public const float OpenPositionX = 512.0f;
        }

        /// <summary>メニューが開いているか否か</summary>
        [HideInInspector]
        public bool isOpen;

        public Action onCloseEvent = () => { };

        [SerializeField]
        public SuperMenu superMenu;
        [SerializeField]
        private SideMenuButton sideMenuButton;
        [SerializeField]
        private GameObject background;
        [SerializeField]
        private Image sideMenuButtonImage;
        /// <summary>
        /// Index 0 is shown when closed and index 1 when open, so the list needs at least two
        /// entries.
        /// </summary>
        [SerializeField]
        private List<Sprite> sideMenuButtonSprites;


        private void Start()
        {
            /*
             * SideMenuをキャンバスの最下層に持ってくるようにして最上位になるように配置。
             * GlobalNaviの上に持ってくる必要があるため。
             * ※アタッチされているCanvasにOverridSortingを使うと利用可能
             */
            transform.gameObject.transform.SetAsLastSibling();

            background.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            isOpen = false;
            background.SetActive(false);
            Initialization();
        }

        private void Initialization()
        {
            sideMenuButton.Init(this);
            superMenu.Init(this);
            SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10570001" });
        }

        /// <summary>
        /// メニューを開く
        /// </summary>
        public void OpenSuperMenu()
        {
            SingletonComponent<SoundService>.Instance.PlaySe("_10570001", SoundService.AudioSourceChannel.COMMON, null);
            // Notifications refresh only when opening from the closed state; a repeat open, such
            // as a drag snapping back to open, skips the refresh.
            if (!isOpen)
            {
                superMenu.UpdateNotification();
            }
            // The background is activated before its alpha tweens up to 0.78, so the fade-in is
            // visible.
            background.SetActive(true);

            Uween.Circular.EaseInOutCirc(Uween.TweenA.Add(background, 0.2f, 0.78f));
            Uween.Circular.EaseInOutCirc(Uween.TweenX.Add(superMenu.gameObject, 0.2f, Constants.OpenPositionX))
                .Then(() =>
                {
                    isOpen = true;
                    ChangeSideMenuButtonImage();
                });
        }

        /// <summary>
        /// メニューを閉じる
        /// </summary>
        public void CloseSuperMenu()
        {
            SingletonComponent<SoundService>.Instance.PlaySe("_10570001", SoundService.AudioSourceChannel.COMMON, null);
            Uween.Circular.EaseInOutCirc(Uween.TweenA.Add(background, 0.2f, 0.0f))
                .Then(() =>
                {
                    // The background is deactivated only after its fade has reached zero.
                    background.SetActive(false);
                });
            Uween.Circular.EaseInOutCirc(Uween.TweenX.Add(superMenu.gameObject, 0.2f, Constants.ClosePositionX))
                .Then(() =>
                {
                    isOpen = false;
                    ChangeSideMenuButtonImage();
                });

            // This runs immediately, before either closing tween finishes and while isOpen is
            // still true.
            onCloseEvent();
        }

        private void ChangeSideMenuButtonImage()
        {
            sideMenuButtonImage.sprite = isOpen ? sideMenuButtonSprites[1] : sideMenuButtonSprites[0];
        }
    }
}
