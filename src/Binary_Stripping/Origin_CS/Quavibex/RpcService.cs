/*
 * Sends RPC commands to the game server through an RpcCaller built from configured URI parts,
 * pumping its request and response queues every frame. Call attaches the user's ID and session,
 * shows a loading modal and routes replies to OnDone. OnDone closes the modal, refreshes user data
 * from 200 responses before running the command's success handler, and shows error dialogs
 * otherwise. CallWait wraps Call in a coroutine that ends once the success handler has run.
 */
using System;
using UnityEngine;
using System.Collections;

namespace Quavibex
{
	public class RpcService : SingletonComponent<RpcService>
	{
		public class Response
		{
			public JsonObject result;
		}
		
		RpcCaller m_caller;
		
		/// <summary>
		/// Nothing is sent or dispatched until SetupUri has created m_caller.
		/// </summary>
		void Update()
		{
			if (m_caller != null) {
				m_caller.CallRequests ();
				m_caller.CallResponses ();
			}
		}
		
		public void SetupUri()
		{
			ConfigService config = ConfigService.Instance;
			string uri = PathHelper.Combine(config.General.AppUri, config.General.OSPlatformPath, config.General.ApiPath);
			m_caller = new RpcCaller(uri, config.General.Version, config.General.OUTPUT_NETWORK_RESPONSE);
		}
		
		public Response ObtainResponse()
		{
			return new Response ();
		}
		
		public void Terminate()
		{
			if (m_caller != null) {
				m_caller.Terminate ();
			}
		}
		
		/// <summary>
		/// A null command throws ArgumentNullException. onSucceed is added with +=, so reusing one
		/// command object across calls piles up handlers.
		/// </summary>
		public void Call(
			RpcCommand command,
			OnRpcResultDelegate onSucceed = null)
		{
			UserService user = SingletonComponent<UserService>.Instance;
			if (command == null) {
				throw new ArgumentNullException ();
			}
			if (onSucceed != null) {
				command.onSucceed += onSucceed;
			}
			SingletonComponent<ModalService>.Instance.OpenLoading ();
			m_caller.Call (user.userId, user.sessionId, command, OnDone);
		}

		void OnDone(RpcCommand command, JsonObject result)
		{
			SingletonComponent<ModalService>.Instance.CloseLoading (false);
			
			if (result == null) {
				// タイムアウト
				SingletonComponent<ErrorService>.Instance.ShowError (500);
				return;
			}
			
			// Stays 500, and so counts as an error, when the reply has no status_code.
			int status_code = 500;
			JsonDictionary body = null;
			string error = string.Empty;
			JsonDictionary dict = result.dictionary;
			if (dict != null) {
				if (dict.ContainsKey ("status_code")) {
					status_code = (int)dict ["status_code"];
				}
				if (dict.ContainsKey ("body")) {
					body = (JsonDictionary)dict ["body"];
					if (body != null && body.ContainsKey ("error")) {
						error = (string)body ["error"];
					}
				}
			}
			
			// Only 200 counts as success; 1001 gets its own dialog, and other codes add detail
			// only in development.
			if (status_code == 200)
			{
				// ユーザ情報更新レスポンストリガー
				// 各コマンドを呼ぶ前にユーザ情報をすべてコマンドから取得して更新する
				OnResponseTrigger (dict);
				
				if (command.onSucceed != null) {
					command.onSucceed (dict["body"]);
				}
			}
			else if(status_code == 1001)
			{
				SingletonComponent<ErrorService>.Instance.ShowError(1001);
			}
			else {
				// エラー表示 //
				if(ConfigService.Instance.General.IsDevelopment)
				{
					string detail = string.Format("Error: command={0}, code={1}, error={2}", command.command, status_code.ToString(), error);
					SingletonComponent<ErrorService>.Instance.ShowError (status_code, detail);
				}
				else
				{
					SingletonComponent<ErrorService>.Instance.ShowError (status_code);
				}
			}
		}
		
		void OnResponseTrigger(JsonDictionary result)
		{
			if (!result.ContainsKey ("user")) {
				return;
			}
			
			SingletonComponent<UserService>.Instance.UpdateUser ((JsonDictionary)result ["user"]);
		}
		
		public Coroutine CallWait(RpcCommand command, Response response = null)
		{
			return StartCoroutine (CallWaitCoroutine (command, response));
		}
		
		IEnumerator CallWaitCoroutine(RpcCommand command, Response response)
		{
			bool isDone = false;
			// isDone is set only from the success handler, so the loop ends only after a 200
			// response.
			Call (command, (r) => {
				if(response != null)
				{
					response.result = r;
				}
				isDone = true;
			});
			while (!isDone)
			{
				yield return null;
			}
		}
	}
}
