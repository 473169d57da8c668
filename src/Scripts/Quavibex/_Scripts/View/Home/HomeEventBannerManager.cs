/*
 * Shows a horizontal strip of home banners with one select button for each banner. The strip
 * rotates by itself, and the player can also jump to a banner with a button or a flick. Setup
 * builds an EventBanner for each status entry whose dispId is 0 and then always adds one
 * HomeBanner. Each banner sits one slot apart under scrollContent, and the slot width is the width
 * of the eventBannerPrefab RectTransform. With more than one banner, a repeating Uween chain
 * (ChangeBannerContent1, 2 and 3) slides the strip left one slot at a time. A click or flick
 * instead sets a signed distance that Update covers over Constants.ButtonMoveCount frames, then
 * snaps the children to slots by sibling order; clicks are ignored while either kind of move is
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
	public class HomeEventBannerManager : MonoBehaviour
	{
		[SerializeField] private GameObject scrollContent;
		[SerializeField] private GameObject selectButtonGrid;
        [SerializeField] private EventBanner eventBannerPrefab;
        [SerializeField] private HomeBanner homeBannerPrefab;
		[SerializeField] private HomeEventSelectButton selectButtonPrefab;
		[SerializeField] private FlickHandler flick;

		/// <summary>
		/// Banners in creation order, with the HomeBanner last. This list is never reordered, even
		/// while the sibling order under scrollContent changes.
		/// </summary>
		private List<EventBanner> eventBannerList;
		private List<HomeEventSelectButton> selectButtonList;

		/// <summary>
		/// Index of the banner treated as current. It is compared with EventBanner.GetIndex, and
		/// SetSelectButtonEnabled disables the button at this index.
		/// </summary>
		private int m_nowIndex;
		private bool m_isButtonMove;
		/// <summary>
		/// True during the half-second automatic slide, which blocks clicks.
		/// </summary>
		private bool m_isAutoMove;
		/// <summary>
		/// Frames elapsed in the current button move, counted up to Constants.ButtonMoveCount by
		/// Update.
		/// </summary>
		private int m_buttonMoveCount;
		/// <summary>
		/// Total signed x distance of the button move: positive moves content left, negative moves
		/// it right.
		/// </summary>
		private float m_buttonMoveDistance;

		/// <summary>
		/// OnFlick sets these before calling OnClickSelectButton so that its wraparound rules
		/// apply, and Update clears them when the move ends.
		/// </summary>
		private bool isLeftFlicked;
		private bool isRightFlicked;

        private void Awake()
		{
			m_nowIndex = 0;
			m_isButtonMove = false;
			m_isAutoMove = false;
			isLeftFlicked = false;
			isRightFlicked = false;
		}

        public IEnumerator Setup()
        {
			eventBannerList = new List<EventBanner>();
			selectButtonList = new List<HomeEventSelectButton>();
			int index = 0;
			if (SingletonComponent<UserService>.Instance.status.eventBanners != null)
			{
				for (int i = 0; i < SingletonComponent<UserService>.Instance.status.eventBanners.Count; i++)
				{
					// Only entries with dispId 0 get a banner. index counts only those entries, so
					// banner and button indices run from 0 with no gaps.
					if (SingletonComponent<UserService>.Instance.status.eventBanners[i].dispId == 0)
					{
						EventBanner banerButton = Instantiate(eventBannerPrefab);
						banerButton.transform.SetParent(scrollContent.transform, false);
						banerButton.transform.localPosition = new Vector3(eventBannerPrefab.GetComponent<RectTransform>().sizeDelta.x * index, 0f, 0f);
						banerButton.transform.localScale = new Vector3(1f, 1f, 1f);
						// SetInfo is awaited before the banner gets its index and joins the list.
						yield return banerButton.SetInfo(SingletonComponent<UserService>.Instance.status.eventBanners[i]);
						banerButton.SetIndex(index);
						eventBannerList.Add(banerButton);

						HomeEventSelectButton selectButton = Instantiate(selectButtonPrefab);
						selectButton.transform.SetParent(selectButtonGrid.transform, false);
						selectButton.SetIndex(index);
						selectButton.SetEventClick(OnClickSelectButton);
						selectButtonList.Add(selectButton);

						++index;
					}
				}
			}

			// The HomeBanner is always added last, so the list is never empty; a status with no
			// event to show still has one banner.
			HomeBanner gameGiftBanerButton = Instantiate(homeBannerPrefab);
			gameGiftBanerButton.transform.SetParent(scrollContent.transform, false);
			gameGiftBanerButton.transform.localPosition = new Vector3(eventBannerPrefab.GetComponent<RectTransform>().sizeDelta.x * index, 0f, 0f);
			gameGiftBanerButton.transform.localScale = new Vector3(1f, 1f, 1f);
			yield return gameGiftBanerButton.SetUp();
			gameGiftBanerButton.SetIndex(index);
			eventBannerList.Add(gameGiftBanerButton);

			HomeEventSelectButton gameGiftSelectButton = Instantiate(selectButtonPrefab);
			gameGiftSelectButton.transform.SetParent(selectButtonGrid.transform, false);
			gameGiftSelectButton.SetIndex(index);
			gameGiftSelectButton.SetEventClick(OnClickSelectButton);
			selectButtonList.Add(gameGiftSelectButton);
			++index;
			// With one banner the button grid is hidden and no rotation starts. Otherwise a
			// zero-length TweenNull hands off to ChangeBannerContent1.
			if (eventBannerList.Count <= 1)
			{
				selectButtonGrid.SetActive(false);
			}
			else
			{
				Uween.TweenNull.Add(this.gameObject, 0f)
					.Then(ChangeBannerContent1);
			}

			flick.SetLister(OnFlick);
			SetSelectButtonEnabled();

            yield break;
        }

		private void SetSelectButtonEnabled()
		{
			// Exactly the button at m_nowIndex is disabled, and the button shows that state with
			// its on sprite.
			for (int i = 0; i < selectButtonList.Count; ++i)
			{
				if (i == m_nowIndex)
				{
					selectButtonList[i].SetButtonEnabled(false);
				}
				else
				{
					selectButtonList[i].SetButtonEnabled(true);
				}
			}
		}

		private void OnClickSelectButton(int clickIndex)
		{
			// The click is ignored during a button move or an automatic slide, and when the target
			// is already current.
			if (m_isButtonMove)
			{
				return;
			}
			if (m_isAutoMove)
			{
				return;
			}
			if (m_nowIndex == clickIndex)
			{
				return;
			}
			m_buttonMoveCount = 0;
			m_buttonMoveDistance = 0f;

			int moveIndex = 0;
			// moveIndex is the number of slots to travel. Positive slides content left and
			// negative slides it right.
			moveIndex = clickIndex - m_nowIndex;
			if (3 <= eventBannerList.Count)
			{
				// With 3 or more banners, a flick that crosses the ends becomes a single step.
				// With 4 banners, flicking right from 0 targets 3, so moveIndex becomes -1.
				// Flicking left from 3 targets 0: the raw value is -3, which equals -(4-1), so
				// moveIndex becomes 4 - 3 + 0 = 1.
				if (isLeftFlicked || isRightFlicked)
				{
					if (clickIndex == eventBannerList.Count - 1 && m_nowIndex == 0)
					{
						moveIndex = -1;
					}
					else if (moveIndex == (eventBannerList.Count - 1) * -1)
					{
						moveIndex = eventBannerList.Count - m_nowIndex + clickIndex;
					}
				}
			}
			else
			{
				// Reaching here means exactly two banners, because with one banner the target
				// always equals m_nowIndex. A flick then moves one step in its own direction.
				if (isLeftFlicked)
				{
					moveIndex = 1;
				}
				else if (isRightFlicked)
				{
					moveIndex = -1;
				}
			}

			// For a backward move, the last -moveIndex children are placed left of the origin and
			// made first siblings so they can slide in. With 4 children and moveIndex -2, child 3
			// goes to -w and child 2 to -2w, giving sibling order 2, 3, 0, 1.
			if (moveIndex < 0)
			{
				int firstIndex = 0;
				List<Transform> childTransform = new List<Transform>();
				foreach (Transform transform in scrollContent.transform)
				{
					childTransform.Add(transform);
				}
				int nowCount = childTransform.Count - 1;
				for (int i = childTransform.Count - 1; 0 <= i; --i)
                {
					if (eventBannerList.Count + moveIndex <= nowCount)
					{
						childTransform[i].localPosition = new Vector3(-eventBannerPrefab.GetComponent<RectTransform>().sizeDelta.x * (firstIndex + 1), 0f, 0f);
						childTransform[i].SetAsFirstSibling();
						++firstIndex;
					}
					--nowCount;
				}
			}
			m_buttonMoveDistance = moveIndex * eventBannerPrefab.GetComponent<RectTransform>().sizeDelta.x;
			m_nowIndex = clickIndex;
			SetSelectButtonEnabled();
			m_isButtonMove = true;
			// A zero-length TweenNull again schedules ChangeBannerContent1 after the click.
			Uween.TweenNull.Add(this.gameObject, 0f)
				.Then(ChangeBannerContent1);
		}

		private void Update()
		{
			if (!m_isButtonMove)
			{
				return;
			}
			// Each frame shifts every banner by a tenth of m_buttonMoveDistance. Because
			// ButtonMoveCount is 10, the shifts add up to the full distance.
			for (int i = 0; i < eventBannerList.Count; ++i)
			{
				if (m_buttonMoveDistance < 0f)
				{
					eventBannerList[i].gameObject.transform.localPosition = new Vector3(eventBannerList[i].gameObject.transform.localPosition.x + (m_buttonMoveDistance * -1 / 10), 0f, 0f);
				}
				else
				{
					eventBannerList[i].gameObject.transform.localPosition = new Vector3(eventBannerList[i].gameObject.transform.localPosition.x - m_buttonMoveDistance / 10, 0f, 0f);
					// On a forward move, a banner that reaches the slot left of the origin becomes
					// the last sibling and moves to the last slot. With width 600 and moveIndex 2,
					// the step is 120 per frame, so the banner at 0 is recycled on the fifth
					// frame.
					if (eventBannerList[i].gameObject.transform.localPosition.x - 1 <= -eventBannerPrefab.GetComponent<RectTransform>().sizeDelta.x)
					{
						eventBannerList[i].transform.SetAsLastSibling();
						eventBannerList[i].gameObject.transform.localPosition = new Vector3(eventBannerPrefab.GetComponent<RectTransform>().sizeDelta.x * (eventBannerList.Count - 1), 0f, 0f);
					}
				}
			}
			m_buttonMoveCount++;
			if (Constants.ButtonMoveCount <= m_buttonMoveCount)
			{
				// The final snap lays out the children by sibling order at 0, w, 2w and so on,
				// which removes any leftover offset.
				int i = 0;
				foreach (Transform childTransform in scrollContent.transform)
				{
					childTransform.localPosition = new Vector3(eventBannerPrefab.GetComponent<RectTransform>().sizeDelta.x * i, 0f, 0f);
					i++;
				}
				m_isButtonMove = false;
				isLeftFlicked = false;
				isRightFlicked = false;
			}
		}

		private void ChangeBannerContent1()
		{
			// Waits on an idle tween of duration 6 before the next automatic slide.
			Uween.TweenNull.Add(this.gameObject, 6)
				.Then(ChangeBannerContent2);
		}

		private void ChangeBannerContent2()
		{
			foreach (EventBanner eventBanner in eventBannerList)
			{
				// Every banner tweens one slot left over 0.5, and ChangeBannerContent3 runs after
				// the same 0.5.
				Uween.TweenX.Add(eventBanner.gameObject, 0.5f, eventBanner.gameObject.transform.localPosition.x - eventBannerPrefab.GetComponent<RectTransform>().sizeDelta.x);
			}
			Uween.TweenNull.Add(this.gameObject, 0.5f)
				.Then(ChangeBannerContent3);
			m_isAutoMove = true;
		}

		private void ChangeBannerContent3()
		{
			for (int i = 0; i < eventBannerList.Count; ++i)
			{
				// The banner whose GetIndex equals m_nowIndex goes to the last slot and last
				// sibling, and its scale is reset.
				if (m_nowIndex == eventBannerList[i].GetIndex())
				{
					eventBannerList[i].transform.SetAsLastSibling();
					eventBannerList[i].transform.localPosition = new Vector3(eventBannerPrefab.GetComponent<RectTransform>().sizeDelta.x * (eventBannerList.Count - 1), 0f, 0f);
					eventBannerList[i].transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			Uween.TweenNull.Add(this.gameObject, 0f)
				.Then(ChangeBannerContent1);

			// m_nowIndex advances with wraparound, so with 3 banners it goes 0, 1, 2, 0.
			++m_nowIndex;
			if (eventBannerList.Count <= m_nowIndex)
			{
				m_nowIndex = 0;
			}
			m_isAutoMove = false;
			SetSelectButtonEnabled();
		}

		//フリックされた時
		private void OnFlick(FlickHandler.Param flickParam)
		{
			//左フリック
			if (FlickHandler.isLeft(flickParam, 30f))
			{
				// A leftward flick past the 30 threshold targets the next index and wraps from the
				// last to 0. A rightward flick targets the previous index and wraps from 0 to the
				// last.
				isLeftFlicked = true;
				int nextIndex = m_nowIndex + 1;
				if (nextIndex >= eventBannerList.Count)
				{
					nextIndex = 0;
				}
				OnClickSelectButton(nextIndex);
			}
			//右フリック
			if (FlickHandler.isRight(flickParam, 30f))
			{
				isRightFlicked = true;
				int nextIndex = m_nowIndex - 1;
				if (nextIndex < 0)
					nextIndex = eventBannerList.Count - 1;
				OnClickSelectButton(nextIndex);
			}
		}

		public static class Constants
		{
			//ボタンを動かすフレーム数
			public const int ButtonMoveCount = 10;
		}
	}

}
