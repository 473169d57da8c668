/*
 * Plays the next cancel sound from the TestSounds singleton on each click of the Button on this
 * GameObject. The Button is looked up once and then cached.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex.Development
{
	public class TestSoundCancelButton : MonoBehaviour
	{
		Button button;
		public Button Button
		{
			get
			{
				if (this.button != null) return this.button;
				return this.button = GetComponent<Button>();
			}
		}

		void Start()
		{
			Button.OnClickAsObservable().Subscribe(_ => OnClickButton());
		}

		void OnClickButton()
		{
			TestSounds.Instance.PlayNextCancelSound();
		}
	}
}
