/*
 * The main smithy panel. Each of its two buttons is passed on as a separate event, and Setup
 * enables or disables the second button from the building's fullSpecFlg.
 */
using Quavibex.Models;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class SmithyMainField:MonoBehaviour {
        [SerializeField] private Button             smithyButton;
        [SerializeField] private Button             buriendButton;
        private FacilityBuilding    info;

        // Use this for initialization
        void Start ()
        {
            smithyButton.OnClickAsObservable().Subscribe(_ => OnSmithyClick());
            buriendButton.OnClickAsObservable().Subscribe(_ => OnBuriendClick());
        }

        public void Setup(FacilityBuilding info)
        {
            this.info    = info;
            // Only the value 0 disables the button; any other value enables it. info.current must
            // not be null.
            if(this.info.current.fullSpecFlg == 0){
                buriendButton.interactable  = false;
            }else{
                buriendButton.interactable  = true;
            }
        }
        #region Event呼び出し
        public event Action     onClickSmithyEvent;
        public event Action     onClickBuriendEvent;
        #endregion
        #region Event

        /// <summary>
        /// With no listener, a click does nothing.
        /// </summary>
        private void OnSmithyClick()
        {
            if(this.onClickSmithyEvent == null){
                return;
            }
            this.onClickSmithyEvent();
        }
        private void OnBuriendClick()
        {
            if(this.onClickBuriendEvent == null){
                return;
            }
            this.onClickBuriendEvent();
        }
        #endregion Event
    }
}
