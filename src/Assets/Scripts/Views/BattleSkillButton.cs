/*
 * Drives a skill button whose LWF gauge animation and two-digit number sprites follow a vitality
 * value. SetVitality picks one of four gauge labels and the digit images, Intaractable enables the
 * button and dims the animation, and a click disables the button before raising ClickEvent.
 */
using System;
using System.Collections.Generic;
using Quavibex.Battle;
using Quavibex.Types;
using LWF;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	// ゲーム内のスキルボタン
	public class BattleSkillButton : MonoBehaviour
	{
		class Constants
		{
			public const string LabelMin = "gauge_min";
			public const string Label50 = "gauge_50";
			public const string Label99 = "gauge_99";
			public const string LabelMax = "gauge_max";
		}

		[SerializeField] Button					button;
		[SerializeField] UILWFPlayer			lwfplayer;
		[SerializeField] Image					skillValue001;
		[SerializeField] Image					skillValue010;
		[SerializeField] Image					skillValueMax;
		[SerializeField] List<KeySpritePair>	list;

		string currentLabel = string.Empty;

		public event Action ClickEvent = () => {
		};

		public bool Intaractable
		{
			get
			{
				return button.interactable;
			}
			set
			{
				button.interactable = value;

				// A disabled button multiplies the animation's RGB by 0.5 while alpha stays 1.
				var v = value ? 1f : 0.5f;
				lwfplayer.SetColorTransform (new ColorTransform (v, v, v, 1, 0, 0, 0, 0));
			}
		}


		void Start ()
		{
			Intaractable = false;
			button.OnClickAsObservable ().Subscribe (_ => OnClick ());
		}

		void OnClick ()
		{
			Intaractable = false;
			ClickEvent ();
		}

		public void SetVitality (int vitality)
		{
			// ゲージの影響範囲
			var label = Constants.LabelMin;

			// The ranges are: 0 or below gives gauge_min, 1 to 50 gives gauge_50, 51 to 99 gives
			// gauge_99, and 100 or more gives gauge_max.
			if (vitality > 0 && vitality <= 50) {
				label = Constants.Label50;
			} else if (vitality > 50 && vitality <= 99) {
				label = Constants.Label99;
			} else if (vitality >= 100) {
				label = Constants.LabelMax;
			}

			// GotoAndPlay runs only when the label changes, so repeated calls within one range
			// don't restart the animation.
			if (label != currentLabel) {
				currentLabel = label;
				lwfplayer.lwf._root.GotoAndPlay (label);	
			}

			// 数値画像
			var max = (vitality >= 100);

			skillValueMax.gameObject.SetActive (max);
			skillValue010.gameObject.SetActive (!max);
			skillValue001.gameObject.SetActive (!max);

			if (max) {
				return;
			}

			skillValue010.gameObject.SetActive (false);
			skillValue001.gameObject.SetActive (false);

			// Digit sprites are found by their decimal string: 47 shows 4 and 7, 30 shows 3 and 0,
			// 5 shows only 5, and 0 hides both.
			if (vitality >= 10) {
				skillValue010.gameObject.SetActive (true);

				var v010 = (vitality / 10).ToString ();
				skillValue010.sprite = list.Find (i => i.key == v010).sprite;
			}

			if (vitality > 0) {
				skillValue001.gameObject.SetActive (true);

				var v001 = (vitality % 10).ToString ();
				skillValue001.sprite	= list.Find (i => i.key == v001).sprite;
			}
		}
	}
}
