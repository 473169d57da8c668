/*
 * A talk choice button holds its label, id, route number, jump target and red flag. It reports
 * only its first click to the given handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	[RequireComponent(typeof(Button))]
	public class SelectionButton : MonoBehaviour
	{
		private Button button;
		public Button Button
		{
			get
			{
				// The Button is looked up on first access and cached afterwards.
				return this.button == null ? this.button = this.GetComponent<Button>() : this.button;
			}
		}

		[SerializeField] private Text selectionText;

		public string Id { get; private set; }
		public int RouteNum { get; private set; }
		public string JumpId { get; private set; }
		public bool IsRed { get; private set; }

		public void Initialize(string text, string id, string route, string jumpId, bool isRed, Action<SelectionButton> onClickEvent)
		{
			selectionText.text = text;
            Id = id;
			// "route_A" through "route_H" map to 1 through 8, so "route_C" gives 3. Any other
			// string gives 0.
			RouteNum = route == "route_A" ? 1 : route == "route_B" ? 2 : route == "route_C" ? 3 : route == "route_D" ? 4 : route == "route_E" ? 5 : route == "route_F" ? 6 : route == "route_G" ? 7 : route == "route_H" ? 8 : 0;
			// On an unknown route an error is shown and setup stops. Text and Id stay set, but
			// JumpId, IsRed and the click handler do not.
			if(RouteNum == 0)
			{
				SingletonComponent<ErrorService>.Instance.ShowError(-1, "選択肢エラー");
				return;
			}

			JumpId = jumpId;
			IsRed = isRed;
			// First() means later clicks are ignored, so the handler fires at most once.
			Button.OnClickAsObservable().First().Subscribe(_ =>
			{
				onClickEvent(this);
			});
		}
	}
}
