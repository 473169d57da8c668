/*
 * A select button that passes its index to a callback when clicked. Its sprite and clickability
 * show whether it is the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class HomeEventSelectButton : MonoBehaviour
	{
		[SerializeField] private Button button;
		[SerializeField] private Image image;

		//画像
		[SerializeField] private Sprite onSprite;
		[SerializeField] private Sprite offSprite;

		private int m_index;
		private System.Action<int> m_eventClick;

		private void Awake()
		{
			button.OnClickAsObservable().Subscribe(_ => { OnClickButton(); });
		}

		public void SetIndex(int index)
		{
			m_index = index;
		}

        public void SetButtonEnabled(bool isEnabled)
        {
			// Disabling marks the current entry: clicks stop and the on sprite shows. Enabled
			// buttons show the off sprite.
			button.enabled = isEnabled;
            if (isEnabled)
			{
				image.sprite = offSprite;
			}
			else
			{
				image.sprite = onSprite;
			}
        }

		public void SetEventClick(System.Action<int> eventClick)
		{
			m_eventClick = eventClick;
		}

        private void OnClickButton()
        {
			// If SetEventClick was never called, a click does nothing.
			if(m_eventClick != null)
            {
				m_eventClick.Invoke(m_index);
			}
        }
    }

}
