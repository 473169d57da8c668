/*
 * Loads building animations into the attached UILWFPlayer. ChangeAnimation maps a building id to a
 * linkage name and a key to a file path from the inspector list, then loads with autoplay off. The
 * default load callback turns raycasts off on the first render.
 */
using UnityEngine;
using System;

namespace Quavibex
{
	[RequireComponent(typeof(UILWFPlayer))]
	public class HouseLwf : MonoBehaviour
	{
		UILWFPlayer lwfPlayer;

		[SerializeField]
		KeyLwfPair[] list;

		[Serializable]
		public class KeyLwfPair
		{
			public string key;
			public string path;
		}

		public UILWFPlayer LwfPlayer
		{
			get
			{
				if (this.lwfPlayer != null)
				{
					return this.lwfPlayer;
				}
				return this.lwfPlayer = GetComponent<UILWFPlayer>();
			}
		}

		public void ChangeAnimation(string buildingId, string key, Action<LWF.Movie> onLoad = null)
		{
			// Unknown building ids keep this default linkage.
			string linkageName = "karou_mc";
			switch (buildingId)
			{
				case "garden":
					linkageName = "karou_mc";
					break;
				case "strategy":
					linkageName = "senzyutsuzyo_mc";
					break;
				case "smithy":
					linkageName = "renkindo_mc";
					break;
				case "worship":
					linkageName = "yahiroden_mc";
					break;
				case "pavilion":
					linkageName = "reibyou_mc";
					break;
				case "storage":
					linkageName = "syukanzou_mc";
					break;
				case "history":
					linkageName = "senseki_mc";
					break;
			}

			KeyLwfPair pair = Array.Find(list, (i) => i.key == key);
			// When no entry matches the key, the player is left untouched and onLoad is not
			// called.
			if (pair != null)
			{
				LwfPlayer.path = pair.path;
				LwfPlayer.linkageName = linkageName;
				LwfPlayer.autoPlay = false;

				// A caller-supplied onLoad replaces the default callback, so raycasts then stay
				// on.
				LwfPlayer.Load(onLoad != null ? onLoad : OnLoadLwfPlayer);
			}
		}

		private void OnLoadLwfPlayer(LWF.Movie movieObj)
		{
			LwfPlayer.CurrentMovie.lwf._root.AddEventHandler("render", delegate(LWF.Movie movie)
			{
			    // Renderイベント削除
			    movie.lwf._root.ClearEventHandler("render");
			
			    // クリックいらない
			    LwfPlayer.SetRayCast(false);
			});
		}
	}
}
