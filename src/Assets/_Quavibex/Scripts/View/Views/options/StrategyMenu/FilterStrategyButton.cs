/*
 * A grid button that holds one strategy filter type, shows that type's name, and passes itself to
 * a single handler when clicked.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using System;

namespace Quavibex
{
    public class FilterStrategyButton : MonoBehaviour
    {
        [SerializeField] private Button mainButton;
        [SerializeField] private Text buttonText;

        private FilterStrategy.eFilterType m_filterType;
        private event Action<FilterStrategyButton> m_eventClick;

        private void Awake()
        {
            // Wiring the click in Awake means it is in place as soon as the prefab is
            // instantiated, before SetUp runs.
            mainButton.OnClickAsObservable().Subscribe(_ => OnClickButton());
        }

        public void SetUp(FilterStrategy.eFilterType filterType)
        {
            m_filterType = filterType;
            // The label is looked up by the enum's integer value, so NameList must follow the
            // enum's order.
            buttonText.text = FilterStrategy.NameList[(int)m_filterType];
        }

        public void SetButtonInteractable(bool isInteractable)
        {
            mainButton.interactable = isInteractable;
        }

        public FilterStrategy.eFilterType GetFilterType()
        {
            return m_filterType;
        }

        public void SetEventClick(Action<FilterStrategyButton> eventClick)
        {
            // Assigning replaces any earlier handler instead of adding another.
            m_eventClick = eventClick;
        }

        private void OnClickButton()
        {
            if (m_eventClick != null)
            {
                m_eventClick(this);
            }
        }
    }
}
