/*
 * Drives the pavilion room screen: four tab buttons pick a room from the FacilityPavilion data,
 * and one PavilionManagementRoom view shows and edits that room. Most public methods delegate to
 * the view. Clicks from the tabs and the view are re-raised as this class's own events. After each
 * edit, the view's room data is cached in updateRoom, which UpdateOperationNotReset passes back so
 * pending edits survive a data refresh; Setup, SelectButton and UpdateOperation drop that cache.
 * Setup must run first, since it supplies info and selects the opening tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quavibex.Models;

namespace Quavibex
{
	public class PavilionManagementOperationField : MonoBehaviour
	{
		[SerializeField]
		private PavilionManagementRoomButton pavilionRoomButton1;
		[SerializeField]
		private PavilionManagementRoomButton pavilionRoomButton2;
		[SerializeField]
		private PavilionManagementRoomButton pavilionRoomButton3;
		[SerializeField]
		private PavilionManagementRoomButton pavilionRoomButton4;
		[SerializeField]
		private PavilionManagementRoom pavilionRoom;

		/// <summary>
		/// Index of the selected tab and room, -1 until SelectButton runs.
		/// </summary>
		private int roomNumber;
		private PavilionManagementRoomButton[] tabRoomButtons;

		/// <summary>
		/// Room state read from the view after the latest edit, or null when there is nothing to
		/// carry over.
		/// </summary>
		private PavilionManagementRoom.RoomData updateRoom;

		/// <summary>
		/// Number handed to each tab, equal to its position in tabRoomButtons.
		/// </summary>
		private int[] roomNumbers;

		FacilityPavilion info;

		public event Action<int> onClickTabEvent;

		public event Action<bool, int, int> onClickCardEvent;

		public event Action<FacilityPavilion.Bed> onClickReleaseEvent;

		public event Action<Card, int, int> onClickRemoveEvent;

		public event Action<FacilityPavilion.Bed, int> onClickLeUpEvent;
		public event Action changeBedStateEvent;

		public static class Constants
		{
			public const int RoomNumber1 = 0;
			public const int RoomNumber2 = 1;
			public const int RoomNumber3 = 2;
			public const int RoomNumber4 = 3;
			public const int RoomNumberMax = 4;
		}		

		void Awake()
		{
			this.roomNumber = -1;
			this.tabRoomButtons = new PavilionManagementRoomButton[] { pavilionRoomButton1 , pavilionRoomButton2, pavilionRoomButton3, pavilionRoomButton4};

			this.updateRoom = null;

			this.roomNumbers = new int[] { 0, 1, 2, 3 };

			this.pavilionRoomButton1.onClickEvent += OnRoomClick;
			this.pavilionRoomButton2.onClickEvent += OnRoomClick;
			this.pavilionRoomButton3.onClickEvent += OnRoomClick;
			this.pavilionRoomButton4.onClickEvent += OnRoomClick;
			this.pavilionRoom.onClickCardEvent += OnCardClick;
			this.pavilionRoom.onClickLeUpEvent += OnLvUpClick;
			this.pavilionRoom.onClickReleaseEvent += OnReleaceClick;
			this.pavilionRoom.onClickRemoveEvent += OnRemoveClick;
			this.pavilionRoom.changeBedStateEvent += ChangeBedState;
		}

		public void Setup(FacilityPavilion info, int openRoom)
		{
			this.info = info;

			// Tab i gets a notice when its room has at least one bed in status 2 (isComplete),
			// none in status 1 (isRecovery), and is not the room being opened. The rooms list must
			// not outnumber the four tab buttons.
			for (int i = 0; i < this.info.rooms.Count; i++)
			{
				var isComplete = false;
				var isRecovery = false;
				this.info.rooms[i].beds.ForEach((j) =>
				{
					if (j.bedStatus == 2)
					{
						isComplete = true;
					}
					else if(j.bedStatus == 1)
					{
						isRecovery = true;
					}
				});
				if ((!isRecovery) && isComplete && openRoom != i)
				{
					this.tabRoomButtons[i].Setup(this.roomNumbers[i], true);
					continue;
				}
				this.tabRoomButtons[i].Setup(this.roomNumbers[i], false);
			}

			SelectButton(openRoom);
		}

		public void UpdateOperation(FacilityPavilion info)
		{
			this.info = info;
			// A selected room number past the end of the received rooms list makes the view show
			// null room data.
			FacilityPavilion.Room data = this.info.rooms.Count > this.roomNumber ? this.info.rooms[this.roomNumber] : null;
			// Clearing the cache makes the view take the fresh data as it is and drop pending
			// edits; UpdateOperationNotReset keeps them instead.
			this.updateRoom = null;
			this.pavilionRoom.UpdateRoom(data);
			SetTabNotice();
		}

		public void UpdateOperationNotReset(FacilityPavilion info)
		{
			this.info = info;
			FacilityPavilion.Room data = this.info.rooms.Count > this.roomNumber ? this.info.rooms[this.roomNumber] : null;
			this.pavilionRoom.UpdateRoomNotReset(data, this.updateRoom);
			SetTabNotice();
		}

		public void SetTabNotice()
		{
			for (int i = 0; i < info.rooms.Count; i++)
			{
				var isComplete = false;
				var isRecovery = false;
				info.rooms[i].beds.ForEach((j) =>
				{
					if (j.bedStatus == 2)
					{
						isComplete = true;
					}
					else if (j.bedStatus == 1)
					{
						isRecovery = true;
					}
				});
				// Same notice rule as in Setup, measured against the currently selected room.
				if ((!isRecovery) && isComplete && roomNumber != i)
				{
					this.tabRoomButtons[i].SetNotice(true);
					continue;
				}
				this.tabRoomButtons[i].SetNotice(false);
			}
		}

		public void SelectButton(int selectButtonNumber)
		{
			this.updateRoom = null;
			if(this.roomNumber > -1)
			{
				this.tabRoomButtons[this.roomNumber].SetSelectTab(false);
			}
			this.roomNumber = selectButtonNumber;
			FacilityPavilion.Room roomData = info.rooms.Count > this.roomNumber ? info.rooms[this.roomNumber] : null;
			// updateRoom was nulled at the top, so a tab switch always shows the room as stored in
			// info.
			this.pavilionRoom.Setup(info.maxBedLevel, roomData, this.updateRoom);
			this.tabRoomButtons[this.roomNumber].SetSelectTab(true);
		}

		/// <summary>
		/// 送迎不可ベッドの取得.
		/// </summary>
		public int CheckSelectBed()
		{
			return this.pavilionRoom.CheckSelectBed();
		}

		/// <summary>
		/// ベッドのカード確認.
		/// </summary>
		public bool CheckSelectBedCard()
		{
			return this.pavilionRoom.CheckSelectBedCard();
		}

		/// <summary>
		/// 復帰不可ベッドの取得.
		/// </summary>
		public int SetFreeBed(Card card, int cardIndex)
		{
			var reason = this.pavilionRoom.SetFreeBed(card, cardIndex);
			// Each editing call here refreshes updateRoom from the view, so a later
			// UpdateOperationNotReset keeps the change.
			this.updateRoom = this.pavilionRoom.GetRoomData();
			return reason;
		}

		/// <summary>
		/// ベッドにカードを設定.
		/// </summary>
		public void ChangeCard(Card card, int cardIndex)
		{
			this.pavilionRoom.ChangeCard(card, cardIndex);
			this.updateRoom = this.pavilionRoom.GetRoomData();
		}

		public void ChangeCard(int bedIndex, Card card, int cardIndex)
		{
			this.pavilionRoom.ChangeCard(bedIndex, card, cardIndex);
			this.updateRoom = this.pavilionRoom.GetRoomData();
		}

		public void SetSelectBed(int bedIndex)
		{
			this.pavilionRoom.SetSelectBed(bedIndex);
		}

		public int removeSelectBed()
		{
			int reason = this.pavilionRoom.removeSelectBed();
			this.updateRoom = this.pavilionRoom.GetRoomData();
			return reason;
		}

		public void removeSelectBed(int betIndex)
		{
			this.pavilionRoom.removeSelectBed(betIndex);
			this.updateRoom = this.pavilionRoom.GetRoomData();
		}

		public List<int> removeAllBed()
		{
			List<int> bedIndex = this.pavilionRoom.removeAllBed();
			this.updateRoom = this.pavilionRoom.GetRoomData();
			return bedIndex;
		}

		/// <summary>
		/// 設定されているカードの取得.
		/// </summary>
		public List<Card> getCardList()
		{
			return this.pavilionRoom.getCardList();
		}

		/// <summary>
		/// 選択中のベッド番号の取得.
		/// </summary>
		public int GetSelectBedIndex()
		{
			return this.pavilionRoom.GetSelectBedIndex();
		}

		/// <summary>
		/// 選択中のベッド情報を取得.
		/// </summary>
		public FacilityPavilion.Bed GetSelectBedData()
		{
			return this.pavilionRoom.GetSelectBedData();
		}

		/// <summary>
		/// ベッドの情報を取得.
		/// </summary>
		public FacilityPavilion.Bed GetSelectBedData(int bedIndex)
		{
			return this.pavilionRoom.GetSelectBedData(bedIndex);
		}

		/// <summary>
		/// 選択中のルーム情報を取得.
		/// </summary>
		public FacilityPavilion.Room GetSelectRoomData()
		{
			return this.pavilionRoom.GetSelectRoomData();
		}

		/// <summary>
		/// ルーム内のライダー情報を取得.
		/// </summary>
		public List<Card> GetRoomCardData()
		{
			return this.pavilionRoom.GetRoomCardData();
		}

		public int GetSelectRoomNumber()
		{
			return this.roomNumber;
		}

		/// <summary>
		/// ベッドの即時報復.
		/// </summary>
		public void RecoveryRoomBed(int roomNumber, int bedNumber)
		{
			// The shown room is changed through the view; any other room is edited directly in
			// info, so its tab notice and later display reflect it. The cache is refreshed in both
			// cases.
			if (roomNumber == this.roomNumber)
			{
				this.pavilionRoom.RecoveryRoomBed(bedNumber);
			}
			else
			{
				var roomData = info.rooms.Count > roomNumber ? info.rooms[roomNumber] : null;
				if(roomData != null)
				{
					// Sets the bed to status 2, the same value RecoveryRoom gives beds in status
					// 1.
					roomData.beds[bedNumber].bedStatus = 2;
				}
			}
			this.updateRoom = this.pavilionRoom.GetRoomData();
		}
  
		/// <summary>
		/// ルーム内のベッドの即時報復.
		/// </summary>
		public void RecoveryRoom(int roomNumber)
		{
			if (roomNumber == this.roomNumber)
			{
                this.pavilionRoom.RecoveryRoom();
			}
			else
			{
                var roomData = info.rooms.Count > roomNumber ? info.rooms[roomNumber] : null;
                if (roomData != null)
                {
                    // Only beds in status 1 move to status 2; beds in other states are left as
                    // they are.
                    roomData.beds.ForEach((i) =>
                    {
                        if (i.bedStatus == 1)
                        {
                            i.bedStatus = 2;
                        }
                    });
                }
			}
			this.updateRoom = this.pavilionRoom.GetRoomData();
		}

		public bool CheckRecoveryEnd()
		{
			return this.pavilionRoom.CheckRecoveryEnd();
		}

		public int GetRoomStatus()
		{
			return this.pavilionRoom.GetRoomStatus();
		}

		public void UpdateSelectTabNotice()
		{
			// Needs a selected tab, since roomNumber is -1 before SelectButton runs.
			this.tabRoomButtons[this.roomNumber].SetNotice(false);
		}

		void OnRoomClick(int roomNumber, bool isNotice)
		{
			// The tab is not switched here; listeners choose whether to call SelectButton.
			this.onClickTabEvent?.Invoke(roomNumber);
		}

		void OnCardClick(bool isSelect, int cardIndex, int bedIndex)
		{
			this.onClickCardEvent?.Invoke(isSelect, cardIndex, bedIndex);
		}

		void OnLvUpClick(FacilityPavilion.Bed bed, int bedIndex)
		{
			this.onClickLeUpEvent?.Invoke(bed, bedIndex);
		}

		void OnReleaceClick(FacilityPavilion.Bed bed)
		{
			this.onClickReleaseEvent?.Invoke(bed);
		}

		void OnRemoveClick(Card card, int badIndex, int selectIndex)
		{
			// The cache is refreshed before raising the event, so a listener that refreshes
			// through UpdateOperationNotReset still sees the removal.
			this.updateRoom = this.pavilionRoom.GetRoomData();
			this.onClickRemoveEvent?.Invoke(card, badIndex, selectIndex);
		}

		void ChangeBedState()
		{
			this.changeBedStateEvent?.Invoke();
		}
	}
}
