/*
 * Restores and saves the skip-story toggle. Setup checks the toggle from QuestShared.Skip when a
 * shared state is given, otherwise from the saved value when isNew is false. Every later toggle
 * change writes 1 or 0 back to the same save key.
 */
using Quavibex.Models;
using UnityEngine;

namespace Quavibex
{
    public class SkipStoryButton : MonoBehaviour
    {
        [SerializeField]
        private CheckBoxButton skipButton;

        public bool IsSkip
        {
            get { return skipButton.Checked; }
        }

        public void Setup(QuestShared shared, bool isNew)
        {
            if (shared != null)
            {
                if (shared.Skip)
                {
                    skipButton.Checked = true;
                }
            }
            else
            {
                if (isNew == false)
                {
                    int isSkip = (int)(SingletonComponent<SaveDataService>.Instance.GetValue("SelectKeyDeckSelectSkip"));

                    if (isSkip > 0)
                    {
                        skipButton.Checked = true;
                    }
                }
            }

            // On the first call the handler is attached after the initial state is applied, so
            // restoring the state does not write back through OnClickSkipButton.
            skipButton.OnCheckChanged = OnClickSkipButton;
        }

        private void OnClickSkipButton()
        {
            SingletonComponent<SaveDataService>.Instance.SetValue(
                "SelectKeyDeckSelectSkip", skipButton.Checked ? 1 : 0);
        }
    }
}
