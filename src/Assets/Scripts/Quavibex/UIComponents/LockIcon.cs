using System;

using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{

	/// <summary>
	/// ロックアイコン
	/// </summary>
	[RequireComponent (typeof(Image))]
	public class LockIcon : MonoBehaviour
	{
		private Image image;		///< 画像コンポーネント

		[SerializeField]
		private KeySpritePair[] list;			///< キー/画像ペアリスト

		public Image Image {
			get {
				if (image != null) {
					return image;
				} else {
					return image = GetComponent<Image> ();
				}
			}
		}

		/// <summary>
		/// 画像の変更
		/// </summary>
		/// <param name="key">キー</param>
		public void ChangeTexture(string key)
		{
			// The key must exist in list. With no match, Find returns null and reading .sprite
			// throws.
			Image.sprite = Array.Find (list, (i) => {
				return i.key == key;
			}).sprite;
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
			public Sprite sprite;
		}
	}
}
