/*
 * Entry view of the pavilion facility: on load it requests the building and then its rooms, hands
 * the combined data to the room field and, while any room has time left, runs a one-second
 * countdown through the field. Opening the management popup from the button or a room stops the
 * countdown; closing it passes back new data, which re-runs setup and restarts counting. When the
 * field reports a finished room, one time-over modal is shown and further room, management and
 * completion actions are blocked until it is confirmed.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
	public class PavilionView : ViewBase
	{
		/* ------------------------------
		 * フィールド
		 * ------------------------------
		*/
		#region フィールド

		[SerializeField] private HomeButtonSub homeButton;
		[SerializeField] private Button closeButton;
		[SerializeField] private Button managementButton;
		[SerializeField] private PavilionMainRoomField roomField;	// 身代わり地蔵屋さん（のUI）

		private FacilityPavilion pavilionData;
		private Coroutine restTimeCoroutine;

		/// <summary>
		/// True while the time-over modal is open; blocks room clicks, the management button and
		/// further completion popups.
		/// </summary>
		private bool isUpdateWindow;

		// 完了カウント中ﾌﾗｸﾞ
		bool isRestCount;
		public class Context : ViewContext
		{
			public FacilityBuilding data;
		}

		#endregion フィールド

		private enum eRequestType
		{
			GetBuilding,
			GetRooms,
		}

		/// <summary>
		/// 定数定義
		/// </summary>
		/// <remarks>
		/// ハードコーディングの防止に使いましょう。
		/// </remarks>
		private static class Constants
		{
			/// <summary>
			/// 施設ID
			/// </summary>
			public const string BuildingId = "pavilion";
		}

		/* ------------------------------
		 * メソッド
		 * ------------------------------
		*/
		#region ビルトインコールバックメソッド

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			isRestCount = false;
			isUpdateWindow = false;

			closeButton.OnClickAsObservable().Subscribe(_ =>
			{
				OnCloseClick();
			});
			managementButton.OnClickAsObservable().Subscribe(_ =>
			{
				OnManagementClick();
			});
			homeButton.onClickEvent += OnClickHomeButton;
			roomField.onClickRoomEvent += OnRoomClick;
			roomField.compCountEvent += CompCount;

			// The rooms request must follow the building request, because its reply is merged into
			// the data object the first reply creates.
			yield return StartCoroutine(CallRequest(eRequestType.GetBuilding));
			yield return StartCoroutine(CallRequest(eRequestType.GetRooms));
			Initialize();

			// サウンドのロード
			SingletonComponent<SoundService>.Instance.AddLoadSe(new string[] { "_10130001", "_10760001" });

            yield break;
		}

		// 表示時にBGMを再生
		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
			SingletonComponent<SoundService>.Instance.Play(BgmKeys.MainTheme);
		}
        #endregion ビルトインコールバックメソッド

        #region プライベートメソッド

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
		{
			homeButton.Setup();
			roomField.Setup(pavilionData);
			SetRestTime();
		}

		private void UpdateFacility(FacilityPavilion info)
		{
			pavilionData = info;
			roomField.Setup(pavilionData);
			SetRestTime();
		}

		private void SetRestTime()
		{
			isRestCount = false;
			// Counting starts only if at least one room has time left; otherwise no loop runs.
			foreach (FacilityPavilion.Room room in pavilionData.rooms)
			{
				if (room.restTime > 0)
				{
					isRestCount = true;
					break;
				}
			}

			if (isRestCount)
			{
				// Any running loop is stopped first, so repeated setups never leave two loops
				// ticking.
				StopRestTime();
				restTimeCoroutine = StartCoroutine(Loop());
			}
		}

		private IEnumerator CallRequest(eRequestType type, ArrayList param = null)
		{
			RpcService rpc = SingletonComponent<RpcService>.Instance;
			RpcService.Response response = rpc.ObtainResponse();
			switch (type)
			{
				case eRequestType.GetBuilding:
					yield return rpc.CallWait(Commands.Facility.GetBuilding(Constants.BuildingId), response);
					break;
				case eRequestType.GetRooms:
					yield return rpc.CallWait(Commands.Facility.GetAllPavilionRooms(), response);
					break;
			}
			// A missing result leaves pavilionData as it was.
			if (response.result != null)
			{
				AnalysisJson(response.result, type);
			}
		}

		/// <summary>
		/// レスポンスを記憶
		/// </summary>
		/// <param name="jsonObj"></param>
		/// <param name="type"></param>
		private void AnalysisJson(JsonObject jsonObj, eRequestType type)
		{
			switch (type)
			{
				case eRequestType.GetBuilding:
					pavilionData = new FacilityPavilion(jsonObj.dictionary);
					break;
				case eRequestType.GetRooms:
					JsonDictionary dic = jsonObj.dictionary;
					// Merges room data into the existing object rather than replacing it.
					pavilionData.setRooms(dic);
					break;
			}
		}

		/// <summary>
		/// 経過時間コルーチン
		/// </summary>
		/// <returns></returns>
		private IEnumerator Loop()
		{
			while (true)
			{
				// Once counting is done the loop stops itself and tells the field that timing is
				// complete before exiting.
				if (isRestCount == false)
				{
					StopRestTime();
					roomField.CompleteTime();
					yield break;
				}

				float waitTime = Time.realtimeSinceStartup + 1.0f;
				// Waits one real second, independent of Time.timeScale.
				yield return new WaitWhile(() => { return Time.realtimeSinceStartup < waitTime; });

				// roomField.UpdateTime returning true ends counting on the next pass.
				isRestCount = !UpdateTime();
			}
		}

		/// <summary>
		/// 時間を変更
		/// </summary>
		/// <returns></returns>
		private bool UpdateTime()
		{
			return roomField.UpdateTime();
		}

		/// <summary>
		/// 終了時間を数えるコルーチンの強制終了
		/// </summary>
		public void StopRestTime()
		{
			if (restTimeCoroutine == null)
			{
				return;
			}
			StopCoroutine(restTimeCoroutine);
			restTimeCoroutine = null;
		}

		/// <summary>
		/// 時間完了時
		/// </summary>
		/// <param name="roomNumber"></param>
		private void CompCount(int roomNumber)
		{
			// Only one modal is opened; later completions are ignored until
			// OnTimeOverUpdateConfirmClick clears the flag.
			if (isUpdateWindow)
			{
				return;
			}

			// An open immediate-execution popup is removed first so the modal is not stacked over
			// it.
			ViewBase pavilionPopup = SingletonComponent<ViewService>.Instance.GetView<PavilionImmediateExecutionPopUp>();
			if (pavilionPopup != null)
			{
				SingletonComponent<ViewService>.Instance.RemoveView(pavilionPopup, true);
			}

			FacilityTimeOverUpdatePopUp.Context param = new FacilityTimeOverUpdatePopUp.Context();
			param.onClickConfirmPavilionEvent += OnTimeOverUpdateConfirmClick;
			param.windowType = FacilityTimeOverUpdatePopUp.eWindowType.Pavilion;
			param.updateRoomNumber = roomNumber;

			SingletonComponent<ViewService>.Instance.AddModalView(param);

			isUpdateWindow = true;
		}

		/// <summary>
		/// ×ボタン（身代わり地蔵屋さんから×ボタンで抜けるとき）
		/// </summary>
		private void OnCloseClick()
		{
			SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());
		}

		/// <summary>
		/// 経営ボタンクリック時
		/// </summary>
		private void OnManagementClick()
		{
			if (isUpdateWindow)
			{
				return;
			}
			// The countdown stops while the popup is open; OnManagementCloseButtonClick restarts
			// it through UpdateFacility.
			StopRestTime();

			PavilionManagementPopUp.Context param = new PavilionManagementPopUp.Context();
			param.data = pavilionData;
			// The management button opens room 0; OnRoomClick passes the clicked room instead.
			param.openRoom = 0;
			param.onCloseEvent = OnManagementCloseButtonClick;

			SingletonComponent<ViewService>.Instance.AddView(param);

			// チュートリアルポイントチェック
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		/// <summary>
		/// ホームボタンクリック時
		/// </summary>
		private void OnClickHomeButton()
		{
			// ホームに戻る
			SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());

			// チュートリアルポイントチェック
			SingletonComponent<TutorialService>.Instance.OnCheckPoint();
		}

		/// <summary>
		/// 経営ボタンクリック（クローズ）時
		/// </summary>
		/// <param name="info"></param>
		private void OnManagementCloseButtonClick(FacilityPavilion info)
		{
			UpdateFacility(info);
		}

		/// <summary>
		/// 部屋をクリック
		/// </summary>
		/// <param name="roomNumber"></param>
		private void OnRoomClick(int roomNumber)
		{
            if (isUpdateWindow)
			{
				return;
			}
			StopRestTime();

			PavilionManagementPopUp.Context param = new PavilionManagementPopUp.Context();
			param.data = pavilionData;
			param.openRoom = roomNumber;
			param.onCloseEvent = OnManagementCloseButtonClick;

			SingletonComponent<ViewService>.Instance.AddView(param);
		}

		/// <summary>
		/// パビリオン終了時のポップアップを押したとき
		/// </summary>
		/// <param name="json"></param>
		/// <param name="updateRoomNumber"></param>
		private void OnTimeOverUpdateConfirmClick(JsonObject json, int updateRoomNumber)
		{
			// Cleared before the null check, so even a confirm without data unblocks clicks,
			// though the rooms are then not refreshed.
			isUpdateWindow = false;
			if (json == null)
			{
				return;
			}

			JsonDictionary dic = json.dictionary;
			pavilionData.setRooms(dic);

			UpdateFacility(pavilionData);
		}

		#endregion プライベートメソッド
	}
}
