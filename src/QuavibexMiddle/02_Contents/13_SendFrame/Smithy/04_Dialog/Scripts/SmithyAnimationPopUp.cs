/*
 * Shows a one-shot result animation for newly produced equipment and hands the equipment back
 * through the context's close callback. OnViewDidLoad reads the context and calls Setup, which
 * replaces any earlier animation object and picks a clip from the equipment level. Once the clip
 * loads, OnLoadLwfPlayer waits for the first render, shows the player and hooks UpdateAnimation to
 * every frame. The callback fires when playback reaches the last frame or when the close button is
 * pressed. The popup itself stays open until RemoveWindow is called from outside.
 */
using LWF;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
	public class SmithyAnimationPopUp : ViewBase
	{
		public class Context : ViewContext
		{
			public OnCloseEvent onCloseEvent;
			public Models.Equipments equipment;

		}

		[SerializeField]
		private GameObject resultParentObject;
		[SerializeField]
		private EquipmentResultLwf resultPrefab;
		[SerializeField]
		private Button closeButton;

		public delegate void OnCloseEvent(Models.Equipments equipment);

		private EquipmentResultLwf resultLwf;
		private Context context;
		private Models.Equipments equipment;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			context = viewLoadEvent.GetContext<Context>();
			equipment = context.equipment;

			//ボタンイベント
			closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
			
			Setup();
			yield break;
		}

		private void Setup()
		{
			//子を全部削除
			GameObject parent = resultParentObject;
			foreach (Transform n in parent.transform)
			{
				Destroy(n.gameObject);
			}

			resultLwf = Instantiate(resultPrefab);
			resultLwf.transform.SetParent(resultParentObject.transform, false);

			// A level of 0 or below picks clip "1", a level at or above maxLevel picks "3", and
			// anything between picks "2"; e.g. level 2 with maxLevel 5 gives "2".
			if (equipment.equipmentLevel <= 0)
			{
				resultLwf.ChangeAnimation("1", OnLoadLwfPlayer);
			}
			else if (equipment.equipmentLevel >= equipment.maxLevel)
			{
				resultLwf.ChangeAnimation("3", OnLoadLwfPlayer);
			}
			else
			{
				resultLwf.ChangeAnimation("2", OnLoadLwfPlayer);
			}
			
			SingletonComponent<SoundService>.Instance.PlaySe("_10820001", SoundService.AudioSourceChannel.COMMON, null);
		}

		private void UpdateAnimation(Movie movie)
		{
			// フレーム位置で再生終了をチェック
			if (movie.currentFrame >= movie.totalFrames)
			{
				// Removing the enterFrame handler first stops later frames from raising the close
				// callback a second time.
				resultLwf.LwfPlayer.CurrentMovie.ClearEventHandler("enterFrame");
				resultLwf.LwfPlayer.Stop();
				if(context.onCloseEvent != null) context.onCloseEvent(equipment);
			}
		}

		public void RemoveWindow()
		{
			//アニメーションウィンドウ消す
			RemoveSelf();
		}

		public void OnCloseClick()
		{
			//アニメーションを停止
			if(null != resultLwf.LwfPlayer.CurrentMovie)
			{
				resultLwf.LwfPlayer.Stop();
			}
			if (context.onCloseEvent == null) return;

			context.onCloseEvent(equipment);

			SingletonComponent<SoundService>.Instance.StopSe(SoundService.AudioSourceChannel.COMMON);
		}

		private void OnLoadLwfPlayer(Movie movieObj)
		{
			// The render handler removes itself on its first call, so visibility and the
			// enterFrame hook are set up once, after the movie has rendered.
			resultLwf.LwfPlayer.CurrentMovie.lwf._root.AddEventHandler("render", (Movie movie) =>
			{
				movie.lwf._root.ClearEventHandler("render");
				resultLwf.LwfPlayer.OnSetVisible(true);
				resultLwf.LwfPlayer.CurrentMovie.AddEventHandler("enterFrame", UpdateAnimation);
			});
		}
	}
}
