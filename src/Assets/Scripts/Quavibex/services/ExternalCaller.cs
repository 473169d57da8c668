namespace Quavibex
{
	using System;
	using UnityEngine;

	/// <summary>
	/// PC(ブラウザ)版でページのJavaScriptと連携する
	/// 呼び出しは Application.ExternalCall、結果はページから SendMessage でこのオブジェクトに届く
	/// </summary>
	public class ExternalCaller : SingletonComponent<ExternalCaller>
	{
		public event Action<JsonObject> PaymentEvent;
		public event Action EndMovieEvent;

		/// <summary>
		/// 課金ページを開く
		/// </summary>
		public void CallPayment(object item)
		{
			Application.ExternalCall("CallPayment", Json.Serialize(item));
		}

		public void CallPlayMovie()
		{
			Application.ExternalCall("CallPlayMovie");
		}

		public void CallSendReport(string json)
		{
			Application.ExternalCall("CallSendReport", json);
		}

		/// <summary>
		/// ページから課金結果 ({"status": "ok"|"cancel"|..., "payment_id": ...}) を受け取る
		/// </summary>
		public void OnPayment(string json)
		{
			if (PaymentEvent != null) {
				PaymentEvent(Json.Deserialize(json));
			}
		}

		/// <summary>
		/// ページからムービーの終了を受け取る
		/// </summary>
		public void OnEndMovie()
		{
			if (EndMovieEvent != null) {
				EndMovieEvent();
			}
		}
	}
}
