/*
 * Sets up the battle option buttons once. It records whether this is a demo, checker or tutorial
 * run and gives auto play and fast play the same start callback. It keeps only one of the pull-out
 * and end buttons and selects the button matching the current play mode.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class OptionButtonManager : MonoBehaviour
    {
        [SerializeField]
        public OptionButton pulloutButton;

        [SerializeField]
        public OptionButton endButton;

        [SerializeField]
        public OptionButton autoPlayButton;

        [SerializeField]
        public OptionButton fastPlayButton;

        [SerializeField]
        public OptionButton hideWindowButton;

        public void Initialize(bool isDemo, Action StartAutoPlay)
        {
            OptionButton.isDemoOrTutorial = TalkView.isChecker || isDemo || SingletonComponent<TutorialService>.Instance.already;

            autoPlayButton.SetClickEvent(StartAutoPlay);
            fastPlayButton.SetClickEvent(StartAutoPlay);

            // A coupling quest keeps the end button and destroys the pull-out button; any other
            // quest does the reverse.
            OptionButton activeButton = TalkView.isCouplingQuest ? endButton : pulloutButton;
            OptionButton disablingButton = TalkView.isCouplingQuest ? pulloutButton : endButton;
            Destroy(disablingButton.gameObject);

            if (TalkView.isChecker || isDemo || SingletonComponent<TutorialService>.Instance.already)
            {
                activeButton.Button.interactable = false;
                foreach (Transform buttonTransform in activeButton.transform)
                {
                    if (buttonTransform.GetComponent<Text>() != null)
                    {
                        // Alpha 0 makes the grey label text invisible on the disabled button.
                        buttonTransform.GetComponent<Text>().color = new Color(167f / 255f, 167f / 255f, 167f / 255f, 0f);
                    }
                }
            }
            else
            {
                activeButton.Button.interactable = true;
            }

            // ReverseSelectedState is called directly, so the other buttons are not released and
            // no click callback runs.
            if (TalkView.playMode == TalkPlayMode.Auto) autoPlayButton.ReverseSelectedState();
            if (TalkView.playMode == TalkPlayMode.Fast) fastPlayButton.ReverseSelectedState();
        }
    }
}
