/*
 * Shows one of several Inspector-assigned textures on a RawImage, chosen by string key, and hides
 * the object when no entry has that key.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{

	/// <summary>
	/// ローディング画像
	/// </summary>
	[RequireComponent (typeof(RawImage))]
	public class LoadingTexture : MonoBehaviour
	{
		private RawImage image;		///< 画像コンポーネント

		[SerializeField]
		private KeySpritePair[] list;			///< キー/画像ペアリスト

		/// <summary>
		/// Caches the RawImage on first access; RequireComponent keeps one present.
		/// </summary>
		public RawImage Image {
			get {
				if (image != null) {
					return image;
				} else {
					return image = GetComponent<RawImage> ();
				}
			}
		}

		/// <summary>
		/// 画像の変更
		/// </summary>
		/// <param name="key">キー</param>
		public void ChangeTexture(string key)
		{
			// When keys repeat, the first match wins. The list is searched twice, once to test for
			// the key and once to fetch the texture.
			if (Array.Find (list, (i) => {
				return i.key == key;
			}) == null) {
				Image.gameObject.SetActive (false);
				return;
			}
            Image.gameObject.SetActive(true);
            Image.texture = Array.Find (list, (i) => {
				return i.key == key;
			}).texture;
		}


		/// <summary>
		/// キー/画像ペア
		/// </summary>
		[Serializable]
		public class KeySpritePair
		{
			/// <summary>
			/// キー
			/// </summary>
			public string key;

			/// <summary>
			/// 画像
			/// </summary>
			public Texture texture;
		}
	}
}
