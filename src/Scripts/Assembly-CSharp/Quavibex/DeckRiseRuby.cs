/*
 * Shows a single rise-ruby slot as a sprite that flips between a set image and an unset image, and
 * tracks the current state in a flag that Awake clears.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

namespace Quavibex
{
    public class DeckRiseRuby : MonoBehaviour
    {
        public event Action<int, bool> onClickEvent;

        [SerializeField] private Image riseImage;
        [SerializeField] private Sprite setImage;
        [SerializeField] private Sprite unsetImage;

        private bool setRubyFlag;

        private void Awake()
        {
            Initialization();
        }

        private void Initialization()
        {
            setRubyFlag = false;
        }

        public void Setup(int index)
        {
        }
        
        public bool GetSetRuby()
        {
            return setRubyFlag;
        }

        public void SetRuby()
        {
            // The guard swaps the sprite only when the state actually changes, so calling SetRuby
            // twice in a row changes nothing the second time.
            if(!setRubyFlag)
            {
                setRubyFlag = true;
                riseImage.sprite = setImage;
            }
        }

        public void UnsetRuby()
        {
            if(setRubyFlag)
            {
                setRubyFlag = false;
                riseImage.sprite = unsetImage;
            }
        }
    }
}
