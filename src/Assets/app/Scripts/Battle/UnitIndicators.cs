/*
 * Popup components animated with Uween tweens. The avoid and critical labels run their whole
 * sequence from Start and then destroy themselves. Damage and recovery popups create one child per
 * character of the value's decimal string. The parent destroys itself in LateUpdate once every
 * child reports IsFinish. The soul popup uses a single text child in the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Uween;
using UnityEngine.UI;
using Quavibex.Types;

namespace Quavibex.Battle {
	public class AvoidIndicator : MonoBehaviour {
		private void Start() {
			// The label pops in from scale 3 while fading in over 0.1 seconds. After a further 0.5
			// seconds it rises 12 units and fades out over 0.2 seconds, then destroys itself.
			TweenSXY.Add(gameObject, 0.1f, 1f).From(3f);
			TweenA.Add(gameObject, 0.1f, 1f).From(0f).Then(() => {
				TweenY.Add(gameObject, 0.2f, transform.localPosition.y + 12f).Delay(0.5f).EaseInBackWith(0f);
				TweenA.Add(gameObject, 0.2f, 0f).Delay(0.5f).Then(() => {
					Destroy(gameObject);
				});
			});
		}
	}
	public class CriticalIndicator : MonoBehaviour {
		private void Start() {
			TweenSXY.Add(gameObject, 0.1f, 1f).From(3f).Then(() => {
				TweenY.Add(gameObject, 0.2f, transform.localPosition.y + 12f).Delay(0.5f).EaseInBackWith(0f);
				TweenA.Add(gameObject, 0.2f, 0f).Delay(0.5f).Then(() => {
					Destroy(gameObject);
				});
			});
		}
	}
	public class CriticalIndicatorSub : MonoBehaviour {
		private void Start() {
			// After a 0.1-second delay the object grows from scale 1 to 5 while fading out, then
			// destroys itself.
			TweenSXY.Add(gameObject, 0.1f, 5f).From(1f).Delay(0.1f);
			TweenA.Add(gameObject, 0.1f, 0f).From(1f).Delay(0.1f).Then(() => {
				Destroy(gameObject);
			});
		}
	}
	public class DamageIndicator : MonoBehaviour {
		[SerializeField] private NumberIndicator numberPrefab;

		List<NumberIndicator> numbers = new List<NumberIndicator>();

		public void Play(int value) {
			float delay = 0;
			// Each character, including a minus sign for negative values, becomes a digit child
			// looked up by its string key.
			Array.ForEach(value.ToString().ToCharArray(), (i) => {
				var number = Instantiate(numberPrefab);
				number.transform.SetParent(transform, false);

				// Play.
				number.Play(i, delay);
				// Digits start 0.04 seconds apart, so a three-digit value starts at 0, 0.04 and
				// 0.08 seconds.
				delay += 0.04f;

				numbers.Add(number);
			});
		}

		void LateUpdate() {
			// TrueForAll is true for an empty list, so the object is destroyed on the first
			// LateUpdate unless Play has already added digits.
			if (numbers.TrueForAll((i) => i.IsFinish)) {
				numbers.Clear();
				Destroy(gameObject);
			}
		}
	}
	public class NumberIndicator : MonoBehaviour {
		[SerializeField] private Image image;
		[SerializeField] private List<KeySpritePair> list;

		public bool IsFinish { get; private set; }

		public void Play(char number, float delay) {
			Play(number.ToString(), delay);
		}
		public void Play(string number, float delay) {
			image.sprite = list.Find((i) => i.key == number).sprite;
			TweenSXY.Add(gameObject, 0.1f, 1f).From(3f).Delay(delay).Then(() => {
				// The digit scales in after its delay. It then waits 0.5 seconds and moves to
				// local y 12 while fading out, and only then sets IsFinish.
				TweenY.Add(gameObject, 0.2f, 12).Delay(0.5f).EaseInBackWith(delay * 40);
				TweenA.Add(gameObject, 0.2f, 0).Delay(0.5f).Then(() => {
					IsFinish = true;
				});
			});
		}
	}
	public class RecoveryIndicator : MonoBehaviour {
		[SerializeField] private RecoveryNumberIndicator numberPrefab;

		List<RecoveryNumberIndicator> numbers = new List<RecoveryNumberIndicator>();

		public void Play(int value) {
			Array.ForEach(value.ToString().ToCharArray(), (i) => {
				var number = Instantiate(numberPrefab);
				number.transform.SetParent(transform, false);

				// Play.
				number.Play(i);

				numbers.Add(number);
			});
		}

		void LateUpdate() {
			if (numbers.TrueForAll((i) => i.IsFinish)) {
				numbers.Clear();
				Destroy(gameObject);
			}
		}
	}
	public class RecoveryNumberIndicator : MonoBehaviour {
		[SerializeField] private Image image;
		[SerializeField] private List<KeySpritePair> list;

		public bool IsFinish { get; private set; }

		public void Play(char number) {
			Play(number.ToString());
		}
		public void Play(string number) {
			image.sprite = list.Find((i) => i.key == number).sprite;
			// All digits rise together from -12 to 0 while fading in, with no stagger, then move
			// to 12 and fade out.
			TweenY.Add(gameObject, 0.1f, 0).From(-12f);
			TweenA.Add(gameObject, 0.1f, 1f).From(0f).Then(() => {
				TweenY.Add(gameObject, 0.2f, 12).Delay(0.5f);
				TweenA.Add(gameObject, 0.2f, 0).Delay(0.5f).Then(() => {
					IsFinish = true;
				});
			});
		}
	}
	public class SoulIndicator : MonoBehaviour {
		[SerializeField] private SoulNumberIndicator numberPrefab;

		SoulNumberIndicator number;

		public void Play(int value) {
			var number = Instantiate(numberPrefab);
			number.transform.SetParent(transform, false);

			number.Play(value);

			this.number = number;
		}

		void LateUpdate() {
			// The number is null until Play runs, so Play must be called before the first
			// LateUpdate.
			if (number.IsFinish) {
				number = null;
				Destroy(gameObject);
			}
		}
	}
	public class SoulNumberIndicator : MonoBehaviour {
		[SerializeField] private Text text;

		public bool IsFinish { get; private set; }

		public void Play(int number) {
			// The value is right-aligned to a width of four characters, so 7 becomes "   7".
			text.text = string.Format("{0, 4}", number);
			TweenY.Add(gameObject, 0.1f, 0).From(-12f).Then(() => {
				TweenY.Add(gameObject, 0.2f, 12).Delay(0.5f);
				TweenA.Add(gameObject, 0.2f, 0).Delay(0.5f).Then(() => {
					IsFinish = true;
				});
			});
		}
	}
}
