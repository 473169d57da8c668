/*
 * Maps error codes to user-facing messages. On an error it reports the code, stops every running
 * coroutine and switches to an error popup view. There are two message tables, one for SP and one
 * for other builds, chosen by General.IsSP(). On SP, reports are written through LogReport, and
 * Start begins LogReport's send coroutine; other builds send reports to ExternalCaller as JSON.
 * ErrorCode holds the negative client-side codes used alongside server codes such as 404 and 500.
 */
namespace Quavibex
{
	using System;
	using System.Collections.Generic;
	using Quavibex.Helpers;
	using UnityEngine;
	using Quavibex.Configs;

	public class ErrorCode
	{
		public const int Default = -1;
		public const int FailedVersion = -1001;
		public const int FailedLoadAssetBundle = -1002;
		public const int FailedLogin = -1003;
		public const int TimeOut = -1004;
	}
	
	public class ErrorService : SingletonComponent<ErrorService>
	{
		void Start()
		{
			if (ConfigService.Instance.General.IsSP()) {
				StartCoroutine(LogReport.SendLogReport());
			}
		}

		/// <summary>
		/// Both tables have the same keys; GetErrorMessage, and every ShowError and SendReport path
		/// that calls it, throws KeyNotFoundException for a code missing from the chosen table.
		/// </summary>
		public static Dictionary<int, string> ErrorMessages = new Dictionary<int, string>()
		{
			{ 404, "通信エラーが発生しました。（E01001）\nもし、他に起動中のアプリケーションがあれば終了し、\nブラウザを再起動された上で再度ログインをお願いします。" },
			{ 500, "通信エラーが発生しました。（E02001）\nもし、他に起動中のアプリケーションがあれば終了し、\nブラウザを再起動された上で再度ログインをお願いします。" },
			{ 1001, "セッションがタイムアウトしました。（A01001）\nブラウザを再起動してからログインをお願いします。" },
			{ 1002, "クライアントのバージョンが最新バージョンではありません。\nキャッシュクリアしてブラウザを再起動してからログインをお願いします。" },
			{ 2000, "ただいまメンテナンス中です。\nメンテナンス終了までしばらくお待ちください。" },
			{ 3000, "課金エラーが発生しました。\n課金は実行されていませんので、再度実行をお願いします。" },
			{ -1, "通信エラーが発生しました。（E03001）\nもし、他に起動中のアプリケーションがあれば終了し、\nブラウザを再起動された上で再度ログインをお願いします。" },
			{ -1001, "クライアントのバージョンが最新バージョンではありません。\nキャッシュクリアしてブラウザを再起動してからログインをお願いします。" },
			{ -1002, "通信エラーが発生しました。（E04001）\nもし、他に起動中のアプリケーションがあれば終了し、\nブラウザを再起動された上で再度ログインをお願いします。" },
			{ -1003, "ログインエラーが発生しました。（E05001）\n再度ログインをお願いします。" },
			{ -1004, "セッションがタイムアウトしました。（A01002）\nブラウザを再起動してからログインをお願いします。" },
		};

		public static Dictionary<int, string> ErrorMessagesSp = new Dictionary<int, string>()
		{
			{ 404, "通信エラーが発生しました。（E01001）\nゲームを再起動します。" },
			{ 500, "通信エラーが発生しました。（E02001）\nゲームを再起動します。" },
			{ 1001, "セッションがタイムアウトしました。（A01001）\nゲームを再起動して下さい。" },
			{ 1002, "クライアントのバージョンが最新バージョンではありません。\nアプリをバージョンアップしゲームを再起動して下さい。" },
			{ 2000, "ただいまメンテナンス中です。\nメンテナンス終了までしばらくお待ち下さい。" },
			{ 3000, "課金エラーが発生しました。\n課金は実行されていませんので、再度実行をお願いします。" },
			{ -1, "通信エラーが発生しました。（E03001）\nゲームを再起動します。" },
			{ -1001, "クライアントのバージョンが最新バージョンではありません。\nアプリをバージョンアップしゲームを再起動して下さい。" },
			{ -1002, "通信エラーが発生しました。（E04001）\nゲームを再起動します。" },
			{ -1003, "ログインエラーが発生しました。（E05001）\nゲームを再起動して下さい。" },
			{ -1004, "セッションがタイムアウトしました。（A01002）\nゲームを再起動して下さい。" },
		};

		public string GetErrorMessage(int statusCode)
		{
			if (ConfigService.Instance.General.IsSP()) {
				return ErrorMessagesSp[statusCode];
			} 
			else {
				return ErrorMessages[statusCode];
			}
		}

		public void ShowError(int statusCode)
		{
			// The current stack trace becomes the report, so it records where ShowError was called
			// from.
			var report = Environment.StackTrace;
			ShowError(statusCode, GetErrorMessage(statusCode), report);
		}

		public void ShowError(int statusCode, string errorMessage)
		{
			// In development the raw message is shown on screen; otherwise users see the table
			// message and the raw text goes only into the report.
			if (ConfigService.Instance.General.IsDevelopment)
			{
				ShowError(statusCode, errorMessage, errorMessage);
			}
			else
			{
				ShowError(statusCode, GetErrorMessage(statusCode), errorMessage);
			}
		}

		public void ShowError(int statusCode, string errorMessage, string report)
		{
			// The report is sent first, while CurrentView still names the view on which the error
			// occurred.
			SendReport(statusCode, report);
			
			//ビューを変える前に動作中のコルーチンをすべて停止する。
			Debug.Log(errorMessage);
			// Every active MonoBehaviour has its coroutines stopped, including the one that called
			// ShowError, which also ends any asset load in progress.
			var monobehaves = FindObjectsOfType<MonoBehaviour>();
			Array.ForEach(monobehaves, i =>
			{
				i.StopAllCoroutines();
			});

			// ChangeView runs after the stop, so coroutines it starts are not affected.
			SingletonComponent<ViewService>.Instance.ChangeView(new ErrorPopupView.Context(errorMessage), null);
		}

		/// <summary>
		/// エラーレポートを送る
		/// </summary>
		/// <param name="statusCode">Status code.</param>
		public void SendReport(int statusCode)
		{
			// The table message is sent as the report text.
			SendReport(statusCode, GetErrorMessage(statusCode));
		}

		/// <summary>
		/// エラーレポートを送る
		/// </summary>
		/// <param name="statusCode">Status code.</param>
		public void SendReport(int statusCode, string report)
		{
			var display = SingletonComponent<ViewService>.Instance.CurrentView;
			var viweData = new Dictionary<string, string>()
			{
				{ "display", display },
				{ "err_code", statusCode.ToString() },
				{ "err_msg", report },
			};

			// SP writes the data through LogReport and returns; other builds serialize it to JSON
			// and hand it to ExternalCaller.
			if (ConfigService.Instance.General.IsSP()) {
				LogReport.Write(viweData);
				return;
			} else {
				var json = Json.Serialize (viweData);

				SingletonComponent<ExternalCaller>.Instance.CallSendReport (json);
			}
		}
		
		/// <summary>
		/// 致命的なエラー時の処理
		/// </summary>
		public void FatalError()
		{
			// Only logs; no report is sent and no view is shown.
			Debug.Log ("FatalError");
		}
	}
}
