/*
 * Home button that forwards clicks to onClickEvent and plays LWF hover animations. Setup loads the
 * animation, and hover is ignored until the first render after loading sets isLoad. On exit, the
 * animation stops on the "normal" label instead of playing it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
	public class HomeButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		private Button homeButton;

		[SerializeField]
		LWFPlayer homeButtonLwf;
		private bool isLoad;
		private bool isOverButton;

		public System.Action onClickEvent;

		private void Awake()
		{
			isLoad = false;
			isOverButton = false;

			// イベントの設定
			if (homeButton != null)
			{
				// The button reference is optional; without it, the component only handles hover.
				homeButton.OnClickAsObservable().Subscribe(_ => OnClick());
			}
		}

		public void Setup()
		{
			// LWFPlayer読み込み
			homeButtonLwf.Load(OnLoadHomeButtonLwfPlayer);
		}

		void OnClick()
		{
			if (onClickEvent == null)
			{
				return;
			}

			onClickEvent();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (isLoad == false)
			{
				return;
			}

			if (isOverButton)
			{
				return;
			}

			homeButtonLwf.GotoAndPlay("on");
			isOverButton = true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (isLoad == false)
			{
				return;
			}

			if (isOverButton == false)
			{
				return;
			}

			homeButtonLwf.GotoAndStop("normal");
			isOverButton = false;
		}

		private void OnLoadHomeButtonLwfPlayer(LWF.Movie movie)
		{
			// lwfオブジェクトのRenderイベント登録
			homeButtonLwf.CurrentMovie.lwf._root.AddEventHandler("render", delegate(LWF.Movie movieFlag)
			{
				// Renderイベント削除
				movieFlag.lwf._root.ClearEventHandler("render");

				// 読み込み完了を通知
				isLoad = true;
			});
		}
	}
}
