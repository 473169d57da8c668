/*
 * Groups four rooms under one field. Awake links each room's click and completion events to the
 * field's own events, which forward them to outside listeners. Setup gives each room the matching
 * entry of info.rooms and a shared start time. UpdateTime reports true only when every room's
 * timer has ended, and CompleteTime forces all rooms to finish once.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class PavilionMainRoomField : MonoBehaviour
	{
		[SerializeField]
		private PavilionMainRoom pavilionRoom1;
		[SerializeField]
		private PavilionMainRoom pavilionRoom2;
		[SerializeField]
		private PavilionMainRoom pavilionRoom3;
		[SerializeField]
		private PavilionMainRoom pavilionRoom4;


        private PavilionMainRoom[] pavilionRooms;
		private Models.FacilityPavilion info;

		public bool isTimeEnd = false;

		public event Action<int> onClickRoomEvent;
		public event Action<int> compCountEvent;
		#region Free Methods

		/// <summary>
		/// 生成時呼び出し
		/// </summary>
		private void Awake()
		{
			// Room i on screen receives info.rooms[i]. The subscriptions are made once, in Awake.
			this.pavilionRooms = new PavilionMainRoom[] {this.pavilionRoom1, this.pavilionRoom2, this.pavilionRoom3, this.pavilionRoom4};
            foreach (var room in this.pavilionRooms)
			{
				room.onClickRoomEvent += this.OnRoomClick;
				room.compCountEvent += this.CompCount;
			}
			

		}
		#endregion
		#region Public Methods

		public void Setup(Models.FacilityPavilion info)
		{
			// The flag is reset before the null check, so even a null info re-arms CompleteTime
			// and UpdateTime.
			this.isTimeEnd = false;
			this.info = info;
			if(this.info == null){
				return;
			}
			for (int i = 0; i < this.pavilionRooms.Length; i++)
			{
				Models.FacilityPavilion.Room room = (this.info.rooms.Count > i) ? this.info.rooms[i] : null;
				// Every room is started from the same DateTime.Now, so their countdowns share one
				// reference time.
				this.pavilionRooms[i].Setup(room, DateTime.Now);
			}
		}

		/// <summary>
		/// 経過時間終了
		/// </summary>
        public void CompleteTime()
        {
            // Only the first call after Setup has any effect. Later calls return until Setup
            // resets the flag.
            if(this.isTimeEnd)
            {
                return;
            }
			this.isTimeEnd = true;
            foreach (var room in this.pavilionRooms)
            {
                room.CompleteTime();
            }            
        }
		/// <summary>
		/// 時間更新
		/// </summary>
        public bool UpdateTime()
        {
			if(this.isTimeEnd)
			{
				return true;
			}
			bool result = true;
			// Every room is updated on every call, with no early exit. The result becomes false as
			// soon as any room is still counting.
			foreach (var icon in this.pavilionRooms)
            {
                if(icon.UpdateTime() == false)
				{
					result = false;
				}
            }
			return result;
        }

		private void CompCount(int roomNumber)
		{
			if (this.compCountEvent == null)
			{
				return;
			}

			this.compCountEvent(roomNumber);
		}

		private void OnRoomClick(int roomNumber)
		{
			if (this.onClickRoomEvent == null)
			{
				return;
			}

			this.onClickRoomEvent(roomNumber);
		}
		#endregion
		#region Private Methods
		#endregion
		#region Call Back & UI Event
		#endregion
	}
}
