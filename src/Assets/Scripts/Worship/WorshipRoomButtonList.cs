
/*
 * Builds and pages the row of six room buttons. Setup recreates them from a room list, locks every
 * slot past the list's count, and marks the selected slot. A click on an unlocked room moves the
 * selection first, and then every click goes on to the outer handler. The pager buttons and flicks
 * slide the button parent between two pages with a tween, and isMove blocks further paging until
 * the tween finishes.
 */
namespace Quavibex {
	using System;
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;

	using UniRx;

	using Quavibex.Models;

	using Uween;

	public class WorshipRoomButtonList : MonoBehaviour {
		private static class Constants {
			public const int MaxRoomButtonCount = 6;
			public const int RoomTypeWorship = 0;
			public const int RoomTypeRest = 1;
		}

		private Action<int, bool> onClickRoomButton = (_, __) => {};

		[SerializeField]
		private Transform roomPagerRoot;
		[SerializeField]
		private GameObject parentObject;
		[SerializeField]
		private WorshipRoomButton roomButtonPrefab;
		[SerializeField]
		private FlickHandler flick;

		[SerializeField]
		private Button deckPagerLeft;
		[SerializeField]
		private Button deckPagerRight;

        private List<Room> roomList;
        private int roomType;
        private int pageNumber;
        private int maxNumber;
        private bool isMove;
		private int selectIndex;

		public List<WorshipRoomButton> roomButtons { get; private set; }

		private void Awake() {
			selectIndex = 0;

			isMove = false;
			pageNumber = 0;
			// The last page index is ceil(2.0) - 1 = 1, so there are two pages, 0 and 1.
			maxNumber = (int)Math.Ceiling(2.0) - 1;
			roomType = Constants.RoomTypeWorship;

			deckPagerLeft.OnClickAsObservable().Subscribe(_ => OnLeftButton());
			deckPagerRight.OnClickAsObservable().Subscribe(_ => OnRightButton());

			if(flick != null) {
				flick.SetLister(OnFlick);
			}
		}

		public void Setup(List<Room> roomList, int roomType, int selectIndex, Action<int, bool> onClickRoomButton) {
			this.onClickRoomButton = onClickRoomButton;
			Setup(roomList, roomType, selectIndex);
		}

		public void Setup(List<Room> roomList, int roomType, int selectIndex) {
			this.roomType = roomType;
            this.roomList = roomList;
			this.selectIndex = selectIndex;

			// On a repeat Setup, every child of the parent is destroyed and the list is rebuilt.
			if(null != roomButtons)
			{
				foreach(Transform deckList in parentObject.transform)
				{
					Destroy(deckList.gameObject);
				}
				roomButtons = null;
			}

			roomButtons = new List<WorshipRoomButton>();

			for(int i = 0; i < Constants.MaxRoomButtonCount; i++)
			{
				// Slots past the room count are locked: with 3 rooms, slots 0 to 2 are open and
				// slots 3 to 5 are locked.
				if (i < this.roomList.Count)
				{
					CreateDeckButton(i, false);
				}
                else
                {
                    CreateDeckButton(i, true);
                }
			}
		}

		private void CreateDeckButton(int index, bool isLock)
		{
			// Within Setup the list starts empty and fills in order, so Count equals index there
			// and a new button is always made.
			if(roomButtons.Count > index) 
			{
				roomButtons[index].UpdateButton(index, isLock);
			}
			else
			{
				var go = Instantiate(roomButtonPrefab);
				go.gameObject.SetActive(true);
				go.transform.SetParent(parentObject.transform, false);
				go.Setup(index, isLock, OnClickButton);

				if(selectIndex == index) {
					go.SetSelect();
				}
                // In rest rooms a locked slot is fully disabled, so even its lock button sends
                // nothing.
                if(roomType == Constants.RoomTypeRest && isLock)
                {
                    go.SetInactive();
                }
				roomButtons.Add(go);
			}
		}

		private void OnClickButton(int index, bool isLock) {
			if(!isLock) 
			{
				// selectIndex must be a valid slot from Setup, because it indexes roomButtons
				// directly.
				roomButtons[selectIndex].SetUnSelect();
				selectIndex = index;
				roomButtons[selectIndex].SetSelect();
			}
			
			onClickRoomButton(index, isLock);
		}

		private void OnLeftButton()
		{
			if(isMove)
			{
				return;
			}

			if(pageNumber > 0)
			{
				pageNumber--;
				// Each page sits 309 units left of the previous one: page 1 ends at x = -309.
				TweenX.Add(parentObject, 0.2f, -309f * pageNumber).From(parentObject.transform.localPosition.x).Then(OnCompMovie);
				isMove = true;
			}
		}

		private void OnRightButton()
		{
            if(isMove)
            {
                return;
            }

			if(pageNumber < maxNumber)
			{
				pageNumber++;
				TweenX.Add(parentObject, 0.2f, -309f * pageNumber).From(parentObject.transform.localPosition.x).Then(OnCompMovie);
				isMove = true;
			}
		}

		private void OnCompMovie()
		{
			isMove = false;
		}

		private void OnFlick(FlickHandler.Param param)
		{
			// A leftward flick past 30 shows the next page, and a rightward flick shows the
			// previous page.
			if(FlickHandler.isLeft(param, 30))
			{
				OnRightButton();
			}

			if(FlickHandler.isRight(param, 30))
			{
				OnLeftButton();
			}
		}
	}
}
