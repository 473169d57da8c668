/*
 * Coordinates the two bed views of one pavilion room: it feeds them the room model and optional
 * saved display state, relays their button clicks upward through its own events, and keeps a
 * selected-bed index where -1 means none. A bed click while another bed is selected swaps their
 * cards, and a click on the same bed deselects it. Most card and removal operations reset the
 * selection to -1 afterwards. The hover areas only toggle two overlay images, and every bed click
 * hides both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quavibex.Models;

namespace Quavibex
{
	public class PavilionManagementRoom : MonoBehaviour
	{
		/* ------------------------------
		 * フィールド
		 * ------------------------------
		*/
		#region フィールド

		[SerializeField] private PavilionManagementBed bedComponent1;
		[SerializeField] private PavilionManagementBed bedComponent2;

		[SerializeField] private MouseOverArea room1MouseOverArea;
		[SerializeField] private GameObject room1OverImage;

		[SerializeField] private MouseOverArea room2MouseOverArea;
		[SerializeField] private GameObject room2OverImage;

		private FacilityPavilion.Room room;

		/// <summary>
		/// Built in Awake from the two serialized beds; array position is the bed index used by
		/// every method and by RoomData.
		/// </summary>
		private PavilionManagementBed[] bedComponents;
		private int maxBedLevel;

		/// <summary>
		/// Snapshot of both beds' display state in bed order, returned by GetRoomData and accepted
		/// by Setup and UpdateRoomNotReset to restore it.
		/// </summary>
		public class RoomData
		{
			public PavilionManagementBed.BedData[] beds = new PavilionManagementBed.BedData[2];
		}

		private int roomStatus;
		/// <summary>
		/// Index into bedComponents of the bed awaiting a swap or replacement, or -1 when none.
		/// </summary>
		private int selectBedIndex;

		private MouseOverArea[] roomMouseOverAreas;

		#endregion フィールド

		// 状態変化時
		public event Action changeBedStateEvent;

		public event Action<bool, int, int> onClickCardEvent;

		public event Action<FacilityPavilion.Bed> onClickReleaseEvent;

		public event Action<Card, int, int> onClickRemoveEvent;

		public event Action<FacilityPavilion.Bed, int> onClickLeUpEvent;

		/* ------------------------------
		 * メソッド
		 * ------------------------------
		*/
		#region ビルトインコールバックメソッド

		private void Awake()
		{
			roomStatus = 0;
			maxBedLevel = 0;
			bedComponents = new PavilionManagementBed[2] { bedComponent1, bedComponent2 };

			for (int i = 0; i < bedComponents.Length; i++)
			{
				// Subscribed once in Awake; the handlers hide the overlays and forward to this
				// room's events.
				bedComponents[i].onClickCardEvent += OnCardClick;
				bedComponents[i].onClickLeUpEvent += OnLvUpClick;
				bedComponents[i].onClickReleaseEvent += OnReleaceClick;
				bedComponents[i].onClickRemoveEvent += OnRemoveClick;
			}

			room1MouseOverArea.SetOnPointEnterDelegate(OnRoom1MouseOverArea);
			room1MouseOverArea.SetOnPointExitDelegate(OnRoom1MouseExitArea);
			room2MouseOverArea.SetOnPointEnterDelegate(OnRoom2MouseOverArea);
			room2MouseOverArea.SetOnPointExitDelegate(OnRoom2MouseExitArea);
		}

		#endregion ビルトインコールバックメソッド

		#region パブリックメソッド

		/// <summary>
		/// 表示をセットアップ
		/// </summary>
		/// <param name="maxBedLevel"></param>
		/// <param name="room"></param>
		public void Setup(int maxBedLevel, FacilityPavilion.Room room, RoomData updateRoomData)
		{
			this.maxBedLevel = maxBedLevel;

			// A new setup always starts with nothing selected.
			selectBedIndex = -1;

			this.room = room;
			SetRoomStatus();

			for (int i = 0; i < bedComponents.Length; i++)
			{
				// When the model has fewer beds than views, the extra view gets a null bed.
				FacilityPavilion.Bed bed = this.room.beds.Count > i ? this.room.beds[i] : null;
				bedComponents[i].Setup(roomStatus, maxBedLevel, i, bed);
				// Saved state is applied after Setup so it overrides the fresh view; without it
				// the beds show only the model.
				if (updateRoomData != null)
				{
					PavilionManagementBed.BedData data = updateRoomData.beds.Length > i ? updateRoomData.beds[i] : null;
					bedComponents[i].UpdateBedData(data);
				}
			}
		}

		/// <summary>
		/// 表示を更新
		/// </summary>
		/// <param name="room"></param>
		public void UpdateRoom(FacilityPavilion.Room room)
		{
			// Unlike UpdateRoomNotReset, no saved state is reapplied, so the beds show only what
			// Setup gives them.
			selectBedIndex = -1;
			this.room = room;
			SetRoomStatus();

			for (int i = 0; i < bedComponents.Length; i++)
			{
				FacilityPavilion.Bed bed = this.room.beds.Count > i ? this.room.beds[i] : null;
				bedComponents[i].Setup(roomStatus, maxBedLevel, i, bed);
			}
		}

		/// <summary>
		/// 表示を更新 ※リセットしない
		/// </summary>
		/// <param name="room"></param>
		public void UpdateRoomNotReset(FacilityPavilion.Room room, RoomData updateRoomData)
		{
			// Same steps as Setup except that maxBedLevel keeps its earlier value.
			selectBedIndex = -1;

			this.room = room;
			SetRoomStatus();


			for (int i = 0; i < bedComponents.Length; i++)
			{
				FacilityPavilion.Bed bed = this.room.beds.Count > i ? this.room.beds[i] : null;
				bedComponents[i].Setup(roomStatus, maxBedLevel, i, bed);
				if (updateRoomData != null)
				{
					PavilionManagementBed.BedData data = updateRoomData.beds.Length > i ? updateRoomData.beds[i] : null;
					bedComponents[i].UpdateBedData(data);
				}
			}
		}

		/// <summary>
		/// 部屋の利用情報をセット
		/// </summary>
		private void SetRoomStatus()
		{
			// With a missing room or bed list the previous roomStatus is kept.
			if (room == null)
			{
				return;
			}
			if (room.beds == null)
			{
				return;
			}

			roomStatus = room.roomStatus;
		}

		/// <summary>
		/// 選択している選手インデックスを取得
		/// </summary>
		/// <returns></returns>
		public int CheckSelectBed()
		{
			// Returns the card index held by the selected bed, or -1 when no bed is selected.
			int selectIndex = selectBedIndex > -1 ? bedComponents[selectBedIndex].GetSelectCardIndex() : -1;
			return selectIndex;
		}

		/// <summary>
		/// カードを選択しているか確認
		/// </summary>
		/// <returns></returns>
		public bool CheckSelectBedCard()
		{
			bool result = false;

			foreach (PavilionManagementBed i in bedComponents)
			{
				if (i.CheckSelectBedCard())
				{
					result = true;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// 空ベッドでカード情報をセット
		/// </summary>
		/// <param name="card"></param>
		/// <param name="cardIndex"></param>
		/// <returns></returns>
		public int SetFreeBed(Card card, int cardIndex)
		{
			// The first bed that accepts the card wins, so bed 0 fills before bed 1; the voice
			// plays only on success and -1 means both refused.
			int result = -1;
			for (int i = 0; i < bedComponents.Length; i++)
			{
				// カードの登録に失敗した場合
				if (bedComponents[i].SetFreeBedCard(card, cardIndex) == false)
				{
					continue;
				}

				result = i;
				OnVoice(card);
				break;
			}

			return result;
		}

		/// <summary>
		/// カード情報を変更
		/// </summary>
		/// <param name="card"></param>
		/// <param name="cardIndex"></param>
		public void ChangeCard(Card card, int cardIndex)
		{
			// Uses the remembered selection; the selection is cleared even when nothing was
			// changed.
			if (selectBedIndex > -1 && bedComponents.Length > selectBedIndex)
			{
				bedComponents[selectBedIndex].UpdateCard(card, cardIndex);
				OnVoice(card);
			}

			selectBedIndex = -1;
		}

		/// <summary>
		/// カード情報を変更　※切り替えポップアップでの変更時
		/// </summary>
		/// <param name="bedIndex"></param>
		/// <param name="card"></param>
		/// <param name="cardIndex"></param>
		public void ChangeCard(int bedIndex, Card card, int cardIndex)
		{
			if (bedComponents.Length > bedIndex)
			{
				bedComponents[bedIndex].UpdateCard(card, cardIndex);
				OnVoice(card);
			}

			selectBedIndex = -1;
		}

		/// <summary>
		/// 選択ベッド情報の変更
		/// </summary>
		/// <param name="bedIndex"></param>
		public void SetSelectBed(int bedIndex)
		{
			// Stored even when out of range; the bed is only told to mark its card when the index
			// exists.
			selectBedIndex = bedIndex;
			if (bedComponents.Length > selectBedIndex)
			{
				bedComponents[selectBedIndex].SetSelectCard();
			}
		}

		/// <summary>
		/// 表示情報を取得
		/// </summary>
		/// <returns></returns>
		public RoomData GetRoomData()
		{
			// Collects each bed's state by index; passing the result back to Setup or
			// UpdateRoomNotReset restores it.
			RoomData result = new RoomData();

			for (int i = 0; i < bedComponents.Length; i++)
			{
				result.beds[i] = bedComponents[i].GetBedData();
			}

			return result;
		}

		/// <summary>
		/// 選択ベッドにあるカードの削除
		/// </summary>
		/// <returns></returns>
		public int removeSelectBed()
		{
			int result = -1;

			if (selectBedIndex > -1 && bedComponents.Length > selectBedIndex)
			{
				// Read before RemoveCard so the caller receives the index the bed held.
				result = bedComponents[selectBedIndex].GetSelectCardIndex();
				bedComponents[selectBedIndex].RemoveCard();
			}

			selectBedIndex = -1;

			return result;
		}

		/// <summary>
		/// バスケーン中の個々のベットのカードの削除
		/// </summary>
		/// <param name="bedIndex"></param>
		public void removeSelectBed(int bedIndex)
		{
			if (bedComponents.Length > bedIndex)
			{
				bedComponents[bedIndex].RemoveCard();
			}
			selectBedIndex = -1;
		}

		/// <summary>
		/// バスケーン中の全ベットのカードの削除
		/// </summary>
		/// <returns></returns>
		public List<int> removeAllBed()
		{
			List<int> result = new List<int>();

			foreach (PavilionManagementBed i in bedComponents)
			{
				int cardIndex = i.GetSelectCardIndex();
				i.RemoveCard();

				// Beds reporting -1 are left out of the list.
				if (cardIndex > -1)
				{
					result.Add(cardIndex);
				}
			}

			selectBedIndex = -1;

			return result;
		}

		/// <summary>
		/// バスケーン中の全ベットのカード情報の取得
		/// </summary>
		/// <returns></returns>
		public List<Card> getCardList()
		{
			// Skips empty beds, unlike GetRoomCardData which keeps one entry per bed.
			List<Card> result = new List<Card>();

			foreach (PavilionManagementBed i in bedComponents)
			{
				Card card = i.GetCardData();

				if (card != null)
				{
					result.Add(card);
				}
			}

			return result;
		}

		/// <summary>
		/// 選択ベッド番号を取得
		/// </summary>
		/// <returns></returns>
		public int GetSelectBedIndex()
		{
			return selectBedIndex;
		}

		/// <summary>
		/// 選択ベッドデータを取得
		/// </summary>
		/// <returns></returns>
		public FacilityPavilion.Bed GetSelectBedData()
		{
			FacilityPavilion.Bed result = null;
			// Read from the room model rather than from the bed views, so pending card changes do
			// not affect it.
			result = selectBedIndex > -1 && room.beds.Count > selectBedIndex ? room.beds[selectBedIndex] : null;

			return result;
		}

		/// <summary>
		/// ベッド詳細ウィンドウオープン時のベットデータ参照用ベットデータを取得
		/// </summary>
		/// <param name="bedIndex"></param>
		/// <returns></returns>
		public FacilityPavilion.Bed GetSelectBedData(int bedIndex)
		{
			FacilityPavilion.Bed result = null;
			result = bedIndex > -1 && room.beds.Count > bedIndex ? room.beds[bedIndex] : null;

			return result;
		}

		/// <summary>
		/// 選択部屋データを取得
		/// </summary>
		/// <returns></returns>
		public FacilityPavilion.Room GetSelectRoomData()
		{
			return room;
		}

		/// <summary>
		/// 部屋内のカード情報を取得
		/// </summary>
		/// <returns></returns>
		public List<Card> GetRoomCardData()
		{
			List<Card> result = new List<Card>();

			foreach (PavilionManagementBed i in bedComponents)
			{
				// Null entries are kept so list position matches bed index.
				result.Add(i.GetCardData());
			}

			return result;
		}

		/// <summary>
		/// 指定ベッドの状態を回復に変更 ※レベルアップ時にしか使わない。
		/// </summary>
		/// <param name="bedNumber"></param>
		public void RecoveryRoomBed(int bedNumber)
		{
			bedComponents[bedNumber].ChangeRecovery();
		}

		/// <summary>
		/// ベットの回復
		/// </summary>
		public void RecoveryRoom()
		{
			foreach (PavilionManagementBed i in bedComponents)
			{
				i.ChangeRecovery();
			}

			// The local status is set directly without consulting the model.
			roomStatus = 2;
		}

		/// <summary>
		/// 回復が終わったか
		/// </summary>
		/// <returns></returns>
		public bool CheckRecoveryEnd()
		{
			// True only when both beds report their recovery finished; the loop stops at the first
			// that has not.
			bool result = true;
			foreach (PavilionManagementBed i in bedComponents)
			{
				if (i.CheckRecoveryEnd())
				{
					continue;
				}

				result = false;
				break;
			}

			return result;
		}

		/// <summary>
		/// 現在のステータス情報を返す
		/// </summary>
		/// <returns></returns>
		public int GetRoomStatus()
		{
			return roomStatus;
		}

		#endregion パブリックメソッド

		#region プライベートメソッド

		/// <summary>
		/// Picks one of two voice ids for the card depending on whether its soul is at or below
		/// zero; in this class it runs after a card is placed or changed.
		/// </summary>
		public void OnVoice(Card card)
		{

			// ソウルが０以下だった場合に別の音声を再生
			if(card.soul <= 0)
			{
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(card.cardId, 10150002);
			}
			else
			{
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(card.cardId, 10150001);
			}
		}

		/// <summary>
		/// ベットのカードをクリックしたとき
		/// </summary>
		/// <param name="isSelect"></param>
		/// <param name="cardIndex"></param>
		/// <param name="bedIndex"></param>
		private void OnCardClick(bool isSelect, int cardIndex, int bedIndex)
		{
			// Any bed click hides the hover overlays.
			room1OverImage.SetActive(false);
			room2OverImage.SetActive(false);
			// With nothing selected the click is only forwarded; the selection itself changes here
			// only through SetSelectBed.
			if (selectBedIndex == -1)
			{
				// カードを選択していない場合
				if (onClickCardEvent == null)
				{
					return;
				}

				// 選択しているベットのインデックスを格納
				onClickCardEvent(isSelect, cardIndex, bedIndex);
			}
			else
			{
				// カードを選択していた場合。
				if (selectBedIndex != bedIndex)
				{
					// ベット内のカードの位置の変更
					bedComponents[bedIndex].SetUnselectCard();
					// Both cards and indexes are read before either bed is updated, otherwise the
					// second UpdateCard would receive the card just written; bed 0 with A at index
					// 3 and bed 1 with B at 5 end as bed 0 B/5 and bed 1 A/3.
					Card oldBedCard = bedComponents[selectBedIndex].GetCardData();
					int oldBedSelectCardIndex = bedComponents[selectBedIndex].GetSelectCardIndex();

					Card newBedCard = bedComponents[bedIndex].GetCardData();
					int newBedSelectCardIndex = bedComponents[bedIndex].GetSelectCardIndex();

					bedComponents[selectBedIndex].UpdateCard(newBedCard, newBedSelectCardIndex);
					bedComponents[bedIndex].UpdateCard(oldBedCard, oldBedSelectCardIndex);

					selectBedIndex = -1;
					// The popup is looked up in the scene on each swap and told of it after the
					// selection is cleared.
					FindObjectOfType<PavilionManagementPopUp>().SwitchCardIdInRoom();
				}
				else
				{
					// ベット内のカードの解除
					bedComponents[selectBedIndex].SetUnselectCard();
					selectBedIndex = -1;

				}

				// Raised after both the swap and the deselect paths, but not when nothing was
				// selected.
				if (changeBedStateEvent == null)
				{
					return;
				}

				// 状態変化させる
				changeBedStateEvent();
				
			}
		}

		/// <summary>
		/// レベルアップボタンを押したとき
		/// </summary>
		/// <param name="bed"></param>
		private void OnLvUpClick(FacilityPavilion.Bed bed, int bedIndex)
		{
			room1OverImage.SetActive(false);
			room2OverImage.SetActive(false);
			if (onClickLeUpEvent == null)
			{
				return;
			}

			onClickLeUpEvent(bed, bedIndex);
		}

		/// <summary>
		/// 開放ボタンを押したとき
		/// </summary>
		/// <param name="bed"></param>
		private void OnReleaceClick(FacilityPavilion.Bed bed)
		{
			room1OverImage.SetActive(false);
			room2OverImage.SetActive(false);
			if (onClickReleaseEvent == null)
			{
				return;
			}

			onClickReleaseEvent(bed);
		}

		/// <summary>
		/// ベット内のカードの除外ボタンを押したとき
		/// </summary>
		/// <param name="card"></param>
		/// <param name="bedIndex"></param>
		/// <param name="selectIndex"></param>
		private void OnRemoveClick(Card card, int bedIndex, int selectIndex)
		{
			room1OverImage.SetActive(false);
			room2OverImage.SetActive(false);
			if (onClickRemoveEvent != null)
			{
				onClickRemoveEvent(card, bedIndex, selectIndex);
			}

			// Clears the selection only when it equals the third argument.
			if (selectBedIndex == selectIndex)
			{
				selectBedIndex = -1;
			}
		}

		private void OnRoom1MouseOverArea()
		{
			room1OverImage.SetActive(true);
		}

		private void OnRoom1MouseExitArea()
		{
			room1OverImage.SetActive(false);
		}

		private void OnRoom2MouseOverArea()
		{
			room2OverImage.SetActive(true);
		}

		private void OnRoom2MouseExitArea()
		{
			room2OverImage.SetActive(false);
		}

		#endregion プライベートメソッド
	}
}
