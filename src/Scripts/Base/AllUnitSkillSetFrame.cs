/*
 * Switches the sprite on the required sibling Image by looking up a string key in an
 * inspector-filled list of key/sprite pairs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	[RequireComponent(typeof(Image))]
	public class AllUnitSkillSetFrame : MonoBehaviour {
		private Image image;

		/// <summary>
		/// Fetches the Image once and caches it. RequireComponent guarantees there is one to find.
		/// </summary>
		public Image Image { get {
				if (image != null) {
					return image;
				}

				return image = GetComponent<Image>();
			} }

		[SerializeField]
		private KeySpritePair[] list;

		public void ChangeTexture(string key)
		{
			// The key must match a pair in the list, because Array.Find returns null for an
			// unmatched key and reading .sprite from null throws.
			Image.sprite = Array.Find(list, i => i.key == key).sprite;
		}

		[Serializable]
		public class KeySpritePair
		{
			public string key;
			public Sprite sprite;
		}
	}
}
