/*
 * Shows, for one selected pavilion room, the summed resource and time cost of the beds being
 * prepared, plus a countdown for rooms already running. Setup builds one ResourceData per room
 * from the facility data, anchors completion times to the moment of the call and, outside the
 * tutorial, starts a one-second loop; ChangeRoom only switches which entry the texts read.
 * SetResourceData sends an estimate request whose reply is stored in a bed slot and totalled again
 * by SetResourceBefore. Every display method indexes resources by roomNumber, so Setup must run
 * first and roomNumber must be a valid room index.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
	public class PavilionManagementResourceField : MonoBehaviour
	{
		/* ------------------------------
		 * フィールド
		 * ------------------------------
		*/
		#region フィールド

		// 素材
		[SerializeField] private Text resource1Text;
		[SerializeField] private Text resource2Text;
		[SerializeField] private Text resource3Text;
		[SerializeField] private Text resource4Text;
		// 回復までの時間
		[SerializeField] private Text restTimeText;

		// 開催するベッド番号
		private int setBedIndex;

		private FacilityPavilion data;
		private List<ResourceData> resources;

		// 表示部屋番号
		private int roomNumber;
		// スタートフラグ
		private bool startFlag;
		// 経過時間コルーチン
		private Coroutine restTimeC;
		/// <summary>
		/// Time anchor for completion times; Setup sets it and SetTime moves it forward each time
		/// it re-anchors a countdown.
		/// </summary>
		private DateTime startTime;
		private bool isTutorial;

		#endregion フィールド

		/* ------------------------------
		 * メソッド
		 * ------------------------------
		*/
		#region ビルトインコールバックメソッド

		private void Awake()
		{
			isTutorial = false;
			startFlag = false;
			setBedIndex = 0;
		}

		#endregion ビルトインコールバックメソッド

		#region パブリックメソッド

		/// <summary>
		/// パビリオンデータ
		/// </summary>
		/// <param name="data"></param>
		/// <param name="roomNumber"></param>
		public void Setup(FacilityPavilion data, int roomNumber)
		{
            // All rooms share this one anchor, so a room with restTime 90 gets a complete_at equal
            // to this moment plus 90 seconds.
            startTime = System.DateTime.Now;
            restTimeText.color = Color.white;
            this.roomNumber = roomNumber;
			startFlag = true;
			this.data = data;
			// Rebuilt on every call; with null data it stays empty and the method returns before
			// any display update.
			resources = new List<ResourceData>();

			if (this.data == null)
			{
				return;
			}

			this.data.rooms.ForEach(i =>
			{
				ResourceData setData = new ResourceData();
				setData.needResource = new FacilityPavilion.Recovery();
				setData.recovers = new FacilityPavilion.Recovery[2];
				setData.room = i;
				setData.roomType = setData.room.roomStatus;

				if (setData.room.restTime > 0)
				{
					setData.room.complete_at = startTime.AddSeconds(setData.room.restTime);
				}

				this.resources.Add(setData);
			});
			// In the tutorial no countdown is started, so the time text changes only through
			// SetResource and SetResourceBefore.
			if (SingletonComponent<TutorialService>.Instance.already)
			{
				isTutorial = true;
			}
			else
			{
				isTutorial = false;
				// 経過を数えるコルーチンの呼び出し
				if (restTimeC == null)
				{
					restTimeC = StartCoroutine(Loop());
				}
			}
			// レア度、素材の再セット、時間のセット
			SetResource();
		}

		/// <summary>
		/// 部屋の切り替え
		/// </summary>
		/// <param name="roomNumber"></param>
		public void ChangeRoom(int roomNumber)
		{
			restTimeText.color = Color.white;
			this.roomNumber = roomNumber;
			SetResource();
		}

		#endregion パブリックメソッド

		#region プライベートメソッド

		/// <summary>
		/// 経過時間コルーチン
		/// </summary>
		/// <returns></returns>
		private IEnumerator Loop()
		{
			if (startFlag)
			{
				while (true)
				{
					// realtimeSinceStartup ignores Time.timeScale, so a tick stays one real second
					// even when the game is slowed or paused.
					float waitTime = Time.realtimeSinceStartup + 1.0f;
					yield return new WaitWhile(() => { return Time.realtimeSinceStartup < waitTime; });
					UpdateTime();
				}
			}
		}

		/// <summary>
		/// 時間を変更
		/// </summary>
		private void UpdateTime()
		{
			// Every room of type 1 is checked for completion, but only the displayed room's time
			// is recomputed and drawn.
			for (int i = 0; i < resources.Count; i++)
			{
				if (resources[i].roomType == 1)
				{
					if (resources[i].room.restTime <= 0)
					{
						// Fires once per room, because its type moves to 2 right after and only
						// type 1 rooms are checked on later ticks.
						allCompEvent(i);
						resources[i].roomType = 2;
					}

					if (roomNumber != i)
					{
						continue;
					}

					// 時間のセット
					SetTime(resources[i]);
				}
			}
		}

		/// <summary>
		/// 終了時間を数えるコルーチンの強制終了
		/// </summary>
		public void StopRestTime()
		{
			if (restTimeC == null)
			{
				return;
			}
			StopCoroutine(restTimeC);
			restTimeC = null;
		}

		/// <summary>
		/// 特定のベットのデータの削除
		/// </summary>
		/// <param name="bedIndex"></param>
		public void RemoveSelectData(int bedIndex)
		{
			// Indexes at or beyond the slot count of 2 are ignored, though the totals are still
			// redrawn.
			if (resources[roomNumber].recovers.Length > bedIndex)
			{
				resources[roomNumber].recovers[bedIndex] = null;
			}

			SetResourceBefore();
		}

		/// <summary>
		/// 全ベットのデータの削除
		/// </summary>
		public void RemoveALlData()
		{
			for (int i = 0; i < resources[roomNumber].recovers.Length; i++)
			{
				resources[roomNumber].recovers[i] = null;
			}

			SetResourceBefore();
		}

		/// <summary>
		/// The four values go into the list in a fixed order that CallRequest reads by position:
		/// card level, bed level, soul, max soul.
		/// </summary>
		public void SetResourceData(FacilityPavilion.Bed bed, Card card, int bedIndex)
		{
			setBedIndex = bedIndex;
			List<int> param = new List<int>();
			param.Add((int)card.level);
			param.Add(bed.bedLevel);
			param.Add((int)card.soul);
			param.Add((int)card.maxSoul);
			CallRequest(param);
		}

		/// <summary>
		/// 素材が表示
		/// </summary>
		private void SetResource()
		{
			// Totals are rebuilt from zero each time, so a slot cleared to null drops out of the
			// sum; slots costing 3 and 5 of the first resource show 8, and clearing the second
			// shows 3.
			resources[roomNumber].needResource = new FacilityPavilion.Recovery();
			foreach (FacilityPavilion.Recovery i in resources[roomNumber].recovers)
			{
				if (i != null)
				{
					resources[roomNumber].needResource.needResource1 += i.needResource1;
					resources[roomNumber].needResource.needResource2 += i.needResource2;
					resources[roomNumber].needResource.needResource3 += i.needResource3;
					resources[roomNumber].needResource.needResource4 += i.needResource4;
					resources[roomNumber].needResource.needTime += i.needTime;
				}
			}

			resource1Text.text = resources[roomNumber].needResource.needResource1.ToString();
			resource2Text.text = resources[roomNumber].needResource.needResource2.ToString();
			resource3Text.text = resources[roomNumber].needResource.needResource3.ToString();
			resource4Text.text = resources[roomNumber].needResource.needResource4.ToString();

			// The time text is only touched once the room's completion moment has passed: type 0
			// shows the placeholder and other types go through SetTime.
			if (resources[roomNumber].room.complete_at <= DateTime.Now)
			{
				if (resources[roomNumber].roomType == 0)
				{
					restTimeText.text = "-- : -- : --";
				}
				else
				{
					SetTime(resources[roomNumber]);
				}
			}
		}

		/// <summary>
		/// 素材を仮登録中のものを表示
		/// </summary>
		private void SetResourceBefore()
		{
			resources[roomNumber].needResource = new FacilityPavilion.Recovery();
			foreach (FacilityPavilion.Recovery i in resources[roomNumber].recovers)
			{
				if (i != null)
				{
					resources[roomNumber].needResource.needResource1 += i.needResource1;
					resources[roomNumber].needResource.needResource2 += i.needResource2;
					resources[roomNumber].needResource.needResource3 += i.needResource3;
					resources[roomNumber].needResource.needResource4 += i.needResource4;
					resources[roomNumber].needResource.needTime += i.needTime;
				}
			}

			resource1Text.text = resources[roomNumber].needResource.needResource1.ToString();
			resource2Text.text = resources[roomNumber].needResource.needResource2.ToString();
			resource3Text.text = resources[roomNumber].needResource.needResource3.ToString();
			resource4Text.text = resources[roomNumber].needResource.needResource4.ToString();

			// For a room of type 0 the summed need time of the pending beds is shown instead of a
			// countdown; a total of 0 shows the placeholder.
			if (resources[roomNumber].roomType == 0)
			{
                if (resources[roomNumber].needResource.needTime <= 0)
                {
                    restTimeText.text = "-- : -- : --";
                }
                else
                {
                    SetTimeBefore(resources[roomNumber].needResource.needTime);
                }
			}
		}

		/// <summary>
		/// 時間を表示
		/// </summary>
		/// <param name="resource"></param>
		private void SetTime(ResourceData resource)
		{
			DateTime now = DateTime.Now;
			TimeSpan ts = resource.room.complete_at - now;
			// Taken when the clock went backwards or complete_at is more than one whole second
			// from now, which holds through most of a countdown: restTime drops by one and
			// complete_at is re-anchored, so 100 left becomes 99 ending 99 seconds from now.
			// Within one second of the end restTime is read straight from the remaining span.
			if (startTime > now || (int)System.Math.Abs(ts.TotalSeconds) > 1)
			{
				resource.room.restTime--;
				startTime = now;
				resource.room.complete_at = startTime.AddSeconds(resource.room.restTime);
			}
			else
			{
				resource.room.restTime = (int)ts.TotalSeconds;
			}

            if (resource.room.restTime < 0)
            {
                resource.room.restTime = 0;
            }

			// Splits seconds into clock fields; 3725 gives 1 h, 2 m, 5 s and the text 01:02:05.
			// Hours are not capped at 24.
			long s = resource.room.restTime % 60;
			long m = (resource.room.restTime / 60) % 60;
			long h = resource.room.restTime / 3600;
			string time = h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");

			restTimeText.text = time;
			// The colour follows the displayed room's type, not the passed entry; Setup and
			// ChangeRoom reset it to white.
			if (resources[roomNumber].roomType == 2)
			{
				restTimeText.color = Color.yellow;
			}
		}

		/// <summary>
		/// 仮登録中の時間を表示
		/// </summary>
		/// <param name="endTime"></param>
		private void SetTimeBefore(int endTime)
		{
			if (endTime < 0)
			{
				endTime = 0;
			}

			long s = endTime % 60;
			long m = endTime / 60 % 60;
			long h = endTime / 3600;

			string time = h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
			restTimeText.text = time;
			if (resources[roomNumber].roomType == 2)
			{
				restTimeText.color = Color.yellow;
			}
		}

		/// <summary>
		/// Returns the totals computed by the last SetResource or SetResourceBefore for the
		/// displayed room.
		/// </summary>
		public FacilityPavilion.Recovery GetResource()
		{
			return resources[roomNumber].needResource;
		}

		#endregion プライベートメソッド

		#region メンバクラス

		/// <summary>
		/// Per-room working state: the room model, its type, one estimate slot per bed and the sum
		/// of those slots.
		/// </summary>
		private class ResourceData
		{
			/// <summary>
			/// 素材
			/// </summary>
			public FacilityPavilion.Recovery[] recovers;

			public FacilityPavilion.Recovery needResource;
			public FacilityPavilion.Room room;

			public int roomType;
		}

		#endregion メンバクラス

		#region 通信関連

		private void CallRequest(List<int> param = null)
		{
			RpcService rpc = SingletonComponent<RpcService>.Instance;

			if (isTutorial)
			{
				rpc.Call(Commands.Tutorial.EstimateTimeResource(param[0], param[1], param[2], param[3]), AnalysisJson);
			}
			else
			{
				rpc.Call(Commands.Facility.EstimateTimeResource(param[0], param[1], param[2], param[3]), AnalysisJson);
			}
		}

		private void AnalysisJson(JsonObject jsonObj)
		{
			FacilityPavilion.Recovery result = new FacilityPavilion.Recovery(jsonObj.dictionary);
			// The slot is chosen when the reply arrives, from roomNumber and setBedIndex as they
			// stand at that moment.
			resources[roomNumber].recovers[setBedIndex] = result;
			SetResourceBefore();
		}

		#endregion 通信関連

		/// <summary>
		/// Raised with the room index when a running room's countdown reaches zero.
		/// </summary>
		public event Action<int> allCompEvent;

		public event Action<int, int> compEvent;
	}
}
