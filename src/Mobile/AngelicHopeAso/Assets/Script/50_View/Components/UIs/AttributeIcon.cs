/*
 * Swaps the sprite on this object's required Image by looking up a string key in a serialized
 * key-sprite table.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	[RequireComponent(typeof(Image))]
	public class AttributeIcon : MonoBehaviour
	{
		[Serializable]
		public class KeySpritePair
		{
			public string key;
			public Sprite sprite;
		}
		
		Image image;
		public Image Image{ get{
				if (image != null){ return image; }
				return image = GetComponent<Image>(); }
		}
		[SerializeField] KeySpritePair[] list;

		/// <summary>テクスチャの変更</summary>
		public void ChangeTexture(string key)
		{
			// The first matching pair wins; an unknown key makes Array.Find return null, so the
			// .sprite access throws NullReferenceException.
			Image.sprite = Array.Find(list, i=>i.key == key).sprite;
		}
	}
}
