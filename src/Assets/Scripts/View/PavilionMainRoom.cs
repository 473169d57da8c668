/*
 * Shows one room with two beds and a rest countdown. Setup sets up each bed, computes endTime from
 * startTime plus restTime seconds, and uses roomStatus to decide whether the timer runs. The owner
 * calls UpdateTime repeatedly. It recomputes the remaining seconds, prints HH:MM:SS, and when time
 * runs out it marks the timer ended and raises compCountEvent with the room number. A click raises
 * onClickRoomEvent with the zero-based room index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class PavilionMainRoom : MonoBehaviour
	{
		[SerializeField]
		private Button roomButton;
		[SerializeField]
        private PavilionMainBed bed1;
        [SerializeField]
        private PavilionMainBed bed2;
		[SerializeField]
		private Text restTimeText;
		[SerializeField]
		private UILWFPlayer informationLwf;

        /// <summary>
        /// The order is bed1 then bed2, which lines up with the indices of info.beds.
        /// </summary>
        private PavilionMainBed[] beds;

		private DateTime startTime;

		private DateTime endTime;

		/// <summary>
		/// Remaining seconds. UpdateTime either decrements it or recomputes it from endTime.
		/// </summary>
		private double restTime;

		private Models.FacilityPavilion.Room info;

		/// <summary>
		/// Once true, UpdateTime returns true without doing anything. Setup sets it for a null room
		/// or status 0 or 2, and the countdown sets it when it reaches zero.
		/// </summary>
		public bool isTimerEnd = false;

		public event Action<int> onClickRoomEvent;
		public event Action<int> compCountEvent;
		#region Free Methods

		/// <summary>
		/// 生成時呼び出し
		/// </summary>
		private void Awake()
		{
			this.isTimerEnd = false;
			this.beds = new PavilionMainBed[] {this.bed1, this.bed2};
			this.roomButton.OnClickAsObservable().Subscribe(_ => this.OnRoomClick());
			

		}
		#endregion
		#region Public Methods

		public void Setup(Models.FacilityPavilion.Room info, DateTime startTime)
		{			
			this.info = info;
			this.startTime = startTime;
			if(this.info == null){
				// A null room counts as finished so the field does not wait on it. The beds are
				// left untouched.
				this.isTimerEnd = true;
				return;
			}

			// 休憩時間を秒で
			this.restTime = info.restTime;
			this.endTime = this.startTime.AddSeconds(this.restTime);
            // ベッド情報を表示
			for (int i = 0; i < this.beds.Length; i++)
			{
				// When the room has fewer than two beds, the remaining slots get null, and
				// PavilionMainBed.Setup ignores null.
				Models.FacilityPavilion.Bed bed = (this.info.beds.Count > i) ? this.info.beds[i] : null;
				if(bed == null){
					this.beds[i].Setup(bed);
				}else{					
					this.beds[i].Setup(bed);
				}
			}
			// 休憩時間が0の時、強制的に終了状態とさせる
			if(this.info.roomStatus == 0){
				//　休憩中でない
				this.isTimerEnd = true;
				// Status 0 means no rest is running, so a placeholder replaces the countdown.
				this.restTimeText.color = Color.white;
				this.restTimeText.text = string.Format("-- : -- : --");
			}else if(this.info.roomStatus == 1){
				//　休憩中
				this.restTimeText.color = Color.white;
				
				// Status 1 leaves the text for UpdateTime to fill on its first call.
				this.isTimerEnd = false;
			// 蘇生完了中は強制的に終了状態とさせる
			}else if(this.info.roomStatus == 2){
				this.isTimerEnd = true;
				this.restTimeText.color = Color.yellow;
				this.restTimeText.text = string.Format("00:00:00");
			}
			if (this.info.roomStatus == 2)
			{
				// The information animation is shown only when the status is 2, and hidden
				// otherwise.
				this.informationLwf.gameObject.SetActive(true);
				this.informationLwf.Load(null);
			}else
			{
				this.informationLwf.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 経過時間終了
		/// </summary>
        public void CompleteTime()
        {
            // Runs one last update and then forces the end. compCountEvent fires only if that
            // update reaches zero itself.
            if(this.isTimerEnd)
            {
                return;
            }
            this.UpdateTime();
            this.isTimerEnd = true;
        }
		/// <summary>
		/// 時間更新
		/// </summary>
        public bool UpdateTime()
        {
			if(this.isTimerEnd)
			{
				return true;
			}
			bool result = false;
			DateTime now = DateTime.Now;
			TimeSpan diff = this.endTime - now;
			// With more than one second off from endTime, or the clock before startTime, each call
			// subtracts exactly one second and re-anchors endTime to now. For example, restTime 10
			// becomes 9 with endTime set to now + 9. Only within the last second is the real
			// difference used.
			if(this.startTime > now || (int)Math.Abs(diff.TotalSeconds) > 1)
			{
			    this.restTime--;
			    this.startTime = now;
				this.endTime = this.startTime.AddSeconds(this.restTime);
			}
			else
			{
				this.restTime = diff.TotalSeconds;
			}
			if(this.restTime > 0)
			{
				result = false;				
				// For example, 3725 seconds splits into 1 hour, 2 minutes and 5 seconds, shown as
				// "01:02:05".
				int second = (int)(restTime % 60);
				int minute = (int)((restTime / 60) % 60);
				int hour = (int)(restTime / 3600);
				
				string time = hour.ToString("00") + ":"  + minute.ToString("00") + ":"  + second.ToString("00");
				this.restTimeText.text = string.Format("{0}", time);
			}
			else
			{
				result = true;
				this.restTimeText.color = Color.yellow;
				this.restTimeText.text = string.Format("00:00:00");
				// The flag is set before the event fires, so later calls return early and the
				// event fires at most once per countdown.
				this.isTimerEnd = true;
				this.CompCount(this.info.roomNumber);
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

		private void OnRoomClick()
		{
			if (this.onClickRoomEvent == null || this.info == null)
			{
				return;
			}

			// Room numbers start at 1 while the handler expects an index, so room 1 is reported as
			// 0.
			this.onClickRoomEvent(this.info.roomNumber - 1);
		}
		#endregion
		#region Private Methods
		#endregion
		#region Call Back & UI Event
		#endregion
	}
}
