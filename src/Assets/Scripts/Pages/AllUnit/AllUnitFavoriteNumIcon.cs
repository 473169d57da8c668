/// <summary>
/// お気に入り中の数表示（テクスチャ）.
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using System;

using Quavibex;
using Quavibex.Commands;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// Guarantees the Image that the property below looks up.
	/// </summary>
	[RequireComponent( typeof( Image ) )]
	public class AllUnitFavoriteNumIcon : MonoBehaviour
	{
		private Image image;
		public Image Image {
			get {
				// Looks up the Image once and caches it for later calls.
				return image != null ? image : ( image = GetComponent<Image>() );
			}
		}

		[Serializable]
		public class KeySpritePair
		{
			public string key;
			public Sprite sprite;
		}

		[SerializeField]
		private KeySpritePair[] list;

		public void ChangeTexture( string key )
		{							
			// Uses the first pair whose key equals the given key exactly.
			Image.sprite = Array.Find( list, i => i.key == key ).sprite;	
		}
	}
}
