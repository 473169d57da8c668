/*
 * Swaps the Image sprite to the one registered under a key, fetching the Image once and caching
 * it. An unknown key leaves the current sprite in place and the object visible.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Quavibex
{
	[RequireComponent(typeof(Image))]
	public class JobBasisCharIcon : MonoBehaviour
	{
		private Image image;

		[SerializeField]
		private KeySpritePair[] list;

		[Serializable]
		public class KeySpritePair
		{
			public string key;
			public Sprite sprite;
		}

		public Image Image
		{
			get
			{
				if (this.image != null)
				{
					return this.image;
				}
				return this.image = GetComponent<Image>();
			}
		}

		public void ChangeTexture(string key)
		{
			KeySpritePair pair = Array.Find(list, (i) => i.key == key);

			if (pair == null)
			{
				return;
			}

			Image.sprite = pair.sprite;
		}
	}
}
