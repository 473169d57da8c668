/*
 * Shows a horizontally paged list of posters built from the context's poster list, with arrow
 * buttons, a page counter and a close button. OnViewDidLoad stores the context, wires the buttons
 * and the page counter, then instantiates and sets up each poster before initializing the pager.
 * Arrow clicks set m_isMove and ask the pager to scroll. The pager's afterMoveCallback runs
 * MoveEnd, which clears the flag and refreshes the counter and the arrow visibility. Closing
 * invokes the caller's onCloseEvent and then removes the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Object = UnityEngine.Object;

namespace Quavibex
{
	/// <summary>
	///     「ホーム」画面
	/// </summary>
	public class HomePosterView : ViewBase
	{
		public static class Constants
		{
			public const int PosterWidth = 800;
			public const int WidthDiff = 12;
			public const float MoveSecond = 0.3f;
		}

		// ポスター表示用アルファマスクオブジェクト
		[SerializeField] private GameObject canvasSizeImage;

		// アルファマスクオブジェクト
		[SerializeField] private RectTransform canvasRect;

		// スクロールページ送り
		[SerializeField] private ScrollRectFlicker scrollPager;

		// スクロールオブジェクト
		[SerializeField] private GameObject scrollContent;

		// 閉じるボタン
		[SerializeField] private Button closeButton;

		// 戻るボタン
		[SerializeField] private Button leftButton;

		// 進むボタン
		[SerializeField] private Button rightButton;

		// ページ数表示
		[SerializeField] private Text pageText;

		// サンプル「おすすめ」用ポスター
		[SerializeField] private HomePoster posterPrefab;

		/// <summary>
		/// Set in OnViewDidLoad, and every other method reads posterList from it, so nothing else
		/// may run before that assignment.
		/// </summary>
		private Context m_context;

		// ポスター・リスト
		private List<HomePoster> posterList;

		// 処理用変数
		private bool m_isMove;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			// The context must be a HomePosterView.Context. The as cast yields null otherwise, and
			// Initialized dereferences it.
			m_context = viewLoadEvent.Context as Context;

			Initialized();

			// CreatePoster is yielded so that its steps, including each poster's Setup, run as
			// part of this load sequence before it ends.
			yield return CreatePoster();

			yield break;
		}

		private void Initialized()
		{
			closeButton.OnClickAsObservable().Subscribe(_ => OnCloseClick());
			leftButton.OnClickAsObservable().Subscribe(_ => OnLeftClick());
			rightButton.OnClickAsObservable().Subscribe(_ => OnRightClick());

			// ボタンの移動
			m_isMove = false;

			// The counter always starts on page 1, for example 1/3頁 for three posters. With one
			// poster both arrows hide. Any other count, zero included, shows only the forward
			// arrow, because page 1 has no previous page.
			pageText.text = string.Format("1/{0}頁", m_context.posterList.Count);
			if (m_context.posterList.Count == 1)
			{
				leftButton.gameObject.SetActive(false);
				rightButton.gameObject.SetActive(false);
			}
			else
			{
				leftButton.gameObject.SetActive(false);
				rightButton.gameObject.SetActive(true);
			}
		}

		/// <summary>
		///     ポスター生成
		/// </summary>
		private IEnumerator CreatePoster()
		{
			posterList = new List<HomePoster>();

			for (var i = 0; i < m_context.posterList.Count; i++)
			{
				// Posters are created and set up one at a time in list order, so child order under
				// scrollContent matches m_context.posterList.
				var poster = Instantiate(posterPrefab);
				// Passing false for worldPositionStays keeps local values relative to the new
				// parent. Position and scale are then reset explicitly.
				poster.transform.SetParent(scrollContent.transform, false);
				poster.transform.localPosition = Vector3.zero;
				poster.transform.localScale = Vector3.one;
				yield return poster.Setup(m_context.posterList[i]);
				posterList.Add(poster);
			}

			// Init runs only after every poster is added. HomePosterFlicker.Init, for one, sizes
			// its position table by the content's child count at that moment.
			scrollPager.Init(canvasSizeImage, canvasRect);
			// MoveEnd is added with +=, so it runs after each finished move and releases the
			// m_isMove lock set by the arrow buttons.
			scrollPager.afterMoveCallback += MoveEnd;
		}

		/// <summary>
		///     移動完了時の処理
		/// </summary>
		private void MoveEnd()
		{
			// Releasing the lock here is the only thing that re-enables arrow clicks. If
			// afterMoveCallback never fires, the arrows stay inert.
			m_isMove = false;
			pageText.text = string.Format("{0}/{1}頁", scrollPager.PageIndex, m_context.posterList.Count);
			// For example, with 3 posters on page 3 the left arrow stays active and the right
			// arrow hides, since PageIndex equals the count. A single child hides both.
			leftButton.gameObject.SetActive(scrollPager.content.childCount != 1 && scrollPager.PageIndex != 1);
			rightButton.gameObject.SetActive(scrollPager.content.childCount != 1 && scrollPager.PageIndex != m_context.posterList.Count);
		}

		/// <summary>
		///     右ボタン押下時の処理
		/// </summary>
		private void OnRightClick()
		{
			// 移動中は無効
			if (m_isMove)
			{
				return;
			}

			m_isMove = true;
			// The target is one page past the current one. The right arrow is hidden on the last
			// page, so this click is not offered there.
			scrollPager.ScrollContentForcibly(scrollPager.PageIndex + 1);
		}

		/// <summary>
		///     左ボタン押下時の処理
		/// </summary>
		private void OnLeftClick()
		{
			// 移動中は無効
			if (m_isMove)
			{
				return;
			}

			m_isMove = true;
			scrollPager.ScrollContentForcibly(scrollPager.PageIndex - 1);
		}

		/// <summary>
		///     「閉じる」ボタン押下時の処理
		/// </summary>
		private void OnCloseClick()
		{
			// メインメニュー画面の通知紐付け
			if (m_context.onCloseEvent != null)
			{
				// The owner is notified before RemoveSelf, while this view still exists.
				m_context.onCloseEvent();
			}


			// 閉じる
			RemoveSelf();
		}

		public delegate void OnCloseWindow();

		/// <summary>
		/// Filled in by the opener: posterList supplies one page per entry, and onCloseEvent, which
		/// may be null, is called on close.
		/// </summary>
		public class Context : ViewContext
		{
			public List<Poster> posterList;
			public OnCloseWindow onCloseEvent;
		}
	}
}
