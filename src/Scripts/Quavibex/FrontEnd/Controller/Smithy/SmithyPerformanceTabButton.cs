/*
 * Represents one tab in a row of performance tabs: it holds a level parameter and its index,
 * labels itself from a fixed six-entry list, and raises onClickTabEvent with both when clicked.
 * The owner marks the active tab through SetSelectButton, which greys it and makes it
 * non-interactable. The active tab therefore cannot fire again until SetUnselectButton restores
 * it.
 */
using UnityEngine;

using UnityEngine.UI;
using UniRx;

using Quavibex.Models;

namespace Quavibex
{
    public class SmithyPerformanceTabButton : MonoBehaviour
    {
        [SerializeField]
        Button tabButton;

        [SerializeField]
        Text tabNameText;

        private Recipe.Parameter performance;

        private bool selectFlag;

        private int tabIndex;

        /// <summary>
        /// Labels are picked by tab position, so index 0 gets the first entry.
        /// </summary>
        private string[] tabText = { "基本能力", "壱ノ型", "弐ノ型", "参ノ型", "四ノ型", "終ノ型" };

        public event System.Action<Recipe.Parameter, int> onClickTabEvent;

        private void Awake()
        {
            selectFlag = false;

            tabButton.OnClickAsObservable().Subscribe(_ => OnTabClick() );
        }

        public void Setup(Recipe.Parameter performance, int index)
        {
            this.performance = performance;
            this.tabIndex = index;

            // An index of 6 or above gets an empty label instead of going past the array.
            var label = index < tabText.Length ? tabText[index] : string.Empty;
            tabNameText.text = label;
        }

        public int GetTabType()
        {
            return tabIndex;
        }

        public bool GetSelect()
        {
            return selectFlag;
        }

        public void SetSelectButton()
        {
            selectFlag = true;
            tabButton.image.color = Color.gray;
            SetInactive();
        }

        public void SetUnselectButton()
        {
            selectFlag = false;
            tabButton.image.color = Color.white;
            SetActivity();
        }

        private void SetActivity()
        {
            tabButton.interactable = true;
        }

        private void SetInactive()
        {
            tabButton.interactable = false;
        }

        private void OnTabClick()
        {
            if(onClickTabEvent == null)
            {
                return;
            }
            // Listeners receive the parameter and index stored by the last Setup call.
            onClickTabEvent(performance, tabIndex);
        }
    }
}
