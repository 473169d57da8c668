/*
 * Swaps the loading-screen image by key from an inspector-set list, and returns the card IDs
 * paired with that background.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	/// <summary>
	/// ロード画面の背景 (キー毎の背景画像と、そこに描かれている英傑のカードID)
	/// </summary>
	public class LoadBackGround : MonoBehaviour
	{
		[Serializable]
		public class BackGround
		{
			public string key;
			public Sprite sprite;
			public int[] cardIds;
		}

		[SerializeField]
		private Image image;

		[SerializeField]
		private List<BackGround> backGrounds = new List<BackGround>();

		/// <summary>
		/// 背景を切り替え、描かれている英傑のカードIDを返す
		/// </summary>
		/// <param name="key">背景のキー (first_1, pickup_1 ...)</param>
		public int[] ChangeBackGround(string key)
		{
			// Only the first entry with the key is used. If there is none, the sprite stays as it
			// was and an empty array is returned.
			var backGround = backGrounds.Find(i => i.key == key);
			if (backGround == null)
			{
				return new int[0];
			}
			image.sprite = backGround.sprite;
			return backGround.cardIds;
		}
	}
}
