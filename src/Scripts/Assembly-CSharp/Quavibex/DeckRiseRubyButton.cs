/*
 * Clickable version of the rise-ruby slot: the button's sprite follows a set/unset flag. Each
 * click raises onClickEvent with the slot index given to Setup and the current flag. The flag
 * itself is left for the listener to change through SetRuby or UnsetRuby.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace Quavibex
{
    public class DeckRiseRubyButton : MonoBehaviour
    {
        public event Action<int, bool> onClickEvent;

        [SerializeField] private Button riseButton;
        [SerializeField] private Sprite setImage;
        [SerializeField] private Sprite unsetImage;

        private int index;
        private bool setRubyFlag;

        private void Awake()
        {
            Initialization();
        }

        private void Initialization()
        {
            // The index stays -1 until Setup assigns the slot, so a click before Setup reports
            // index -1.
            index = -1;
            setRubyFlag = false;

            riseButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnClick();
            });
        }

        public void Setup(int index)
        {
            this.index = index;
        }
        
        public bool GetSetRuby()
        {
            return setRubyFlag;
        }

        public void SetRuby()
        {
            if(!setRubyFlag)
            {
                setRubyFlag = true;
                riseButton.image.sprite = setImage;
            }
        }

        public void UnsetRuby()
        {
            if(setRubyFlag)
            {
                setRubyFlag = false;
                riseButton.image.sprite = unsetImage;
            }
        }

        private void OnClick()
        {
            // Reports the state as it was before any change; for example, a set slot at index 2
            // sends (2, true).
            onClickEvent(index, setRubyFlag);
        }
    }
}
