/*
 * Home button variant that either drives its own UILWFPlayer animation or, when a SpHomeButton
 * prefab is assigned, hides that player and shows an instantiated sprite button instead. Clicks go
 * to onClickEvent in both cases. Hover animations run only in the LWF case, after the first render
 * marks the animation as loaded. The two properties expose the button and the player to other
 * code.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Quavibex
{
	public class HomeButtonSub : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField]
		private Button homeButton;

		[SerializeField]
		private UILWFPlayer homeButtonLwf;

		[SerializeField]
		SpHomeButton spHomeButtonPrefab;

		[SerializeField]
		SpHomeButton.SpriteType spButtonType;

		private bool isLoad;
		private bool isOverButton;

		public System.Action onClickEvent;

		public UnityEngine.UI.Button HomeButton
		{
			get
			{
				return homeButton;
			}
		}

		public UILWFPlayer HomeButtonLwf
		{
			get
			{
				return homeButtonLwf;
			}
		}

		private void Awake()
		{
			isLoad = false;
			isOverButton = false;

			// イベントの設定
			if (homeButton != null)
			{
				homeButton.OnClickAsObservable().Subscribe(_ => OnClick());
			}
		}

		public void Setup()
		{
			// LWFPlayer読み込み
			if (spHomeButtonPrefab == null)
			{
				homeButtonLwf.Load(OnLoadHomeButtonLwfPlayer);
				// Applies a fixed offset to the animation inside the button, overwriting any
				// position set in the scene.
				homeButtonLwf.gameObject.transform.localPosition = new Vector3(18, -4, 0);
			}
			else
			{
				// The LWF is never loaded on this path, so isLoad stays false and both pointer
				// handlers return immediately.
				homeButtonLwf.gameObject.SetActive(false);
				SpHomeButton spButton = GameObject.Instantiate(spHomeButtonPrefab);
				// Passing false keeps the instance's local position, rotation and scale relative
				// to this button, instead of keeping its world placement.
				spButton.gameObject.transform.SetParent(this.transform, false);
				spButton.SetSprite(spButtonType);
			}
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
			homeButtonLwf.CurrentMovie.lwf._root.AddEventHandler("render", delegate(LWF.Movie homeMovie)
			{
				// Renderイベント削除
				homeMovie.lwf._root.ClearEventHandler("render");

				// 読み込み完了を通知
				isLoad = true;

				// クリックいらない
				homeButtonLwf.SetRayCast(false);
			});
		}
	}
}
