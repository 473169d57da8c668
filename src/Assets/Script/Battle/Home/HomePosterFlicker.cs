/*
 * Precomputes one horizontal scroll position per child of the scroll content, then answers the
 * base flicker's current, next and previous position queries from that table using the base's
 * 1-based page index. Init must run before any position query, because Init builds the table.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	/// <summary>
	///     「ホーム」画面の画像フリック制御
	/// </summary>
	public class HomePosterFlicker : ScrollRectFlicker
	{
		private float[] pagePositions;

		/// <summary>
		///     画面の開閉時に呼び出される関数
		///     canvasRect.rect.width, height
		///     1280, 720 縦中横
		///     1280, 768 Windows初期値
		///     1920, 1080 iPad pro
		/// </summary>
		/// <param name="flickRect">スクロール対象のオブジェクトを格納(横スクロールしたい<Image>を入れる)</param>
		/// <param name="canvasRect">Canvasのサイズ(iPad pro用:1920*1080) 全文字列使用のためCanvasScalerで設定してる</param>
		/// <param name="isLoop">ループするかどうか(上書き)</param>
		public override void Init(GameObject flickRect, RectTransform canvasRect, bool isLoop = false)
		{
			base.Init(flickRect, canvasRect, isLoop);

			var layoutGroup = content.GetComponent<GridLayoutGroup>();
			// With a single poster, the grid's left padding is set to 83.
			if (content.childCount == 1)
			{
				layoutGroup.padding.left = 83;
			}

			// For example, three children give the table 0, -816, -1632: one entry per page, each
			// 816 further left than the one before.
			pagePositions = new float[content.childCount];
			pagePositions[0] = 0;
			for (var i = 1; i < content.childCount; i++)
			{
				pagePositions[i] = pagePositions[i - 1] - 816;
			}
		}


		public override float GetCurrentPos()
		{
			// -1:配列の都合　(pageIndexは1から)
			return pagePositions[pageIndex - 1];
		}

		public override float GetNextPos(int coefficient)
		{
			// pageIndex is 1-based, so using it directly as a 0-based index picks the page after
			// the current one. On page 2 this returns pagePositions[2] = -1632. Math.Min caps the
			// index at pageMax.
			return pagePositions[Math.Min(pageMax, pageIndex)];
		}

		public override float GetPrevPos(int coefficient)
		{
			// pageIndex - 2 is the 0-based index of the previous page. On page 1, Math.Max clamps
			// it to 0, so the first page's position 0 is returned.
			return pagePositions[Math.Max(0, pageIndex - 2)];
		}
	}
}
