/*
 * Drives the header's buy button. Clicks are forwarded to whatever callback the owner puts in
 * onClickEvent, and pointer enter and exit switch the attached LWF animation between its "on" and
 * "normal" labels. Setup must be called to load the animation, and hover handling does nothing
 * until the first render after loading sets isLoad.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
	public class HeaderBuyButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		private Button buyButton;


		[SerializeField]
		private UILWFPlayer buyButtonLwf;
		private bool isLoad;
		/// <summary>
		/// Records whether the "on" label is showing, so repeated enter or exit events do not
		/// restart the same animation.
		/// </summary>
		private bool isOverButton;

		public Action onClickEvent;

		private void Awake()
		{
			isLoad = false;
			isOverButton = false;

			// イベントセット
			buyButton.OnClickAsObservable().Subscribe(_ => OnClick());
		}

		public void Setup()
		{
			// LWFPlayer読み込み
			buyButtonLwf.Load(OnLoadLwfPlayer);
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

			buyButtonLwf.GotoAndPlay("on");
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

			buyButtonLwf.GotoAndPlay("normal");
			isOverButton = false;
		}

		private void OnLoadLwfPlayer(LWF.Movie movie)
		{
			// lwfオブジェクトのRenderイベント登録
			buyButtonLwf.CurrentMovie.lwf._root.AddEventHandler("render", delegate(LWF.Movie movieLwf)
			{
				// Renderイベント削除
				movieLwf.lwf._root.ClearEventHandler("render");

				// 読み込み完了を通知
				isLoad = true;

				// クリックいらない
				buyButtonLwf.SetRayCast(false);
			});
		}
	}
}
