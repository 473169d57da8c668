/*
 * Holds the signed-in user's session and game data: login ids, server-supplied status and resource
 * models, world and save data, and guest credentials. DebugLogin runs a coroutine that requests a
 * login URL, sets loginStatusCode from the JSON reply, and then calls either Login or Logout.
 * UpdateUser merges a server payload into the status and resource objects, creating them on first
 * use, then invokes the update delegate. Logout clears session and cached data and stops every
 * coroutine on this component, including a pending login.
 */
using UnityEngine;
using UnityEngine.Events;
using Quavibex.Models;
using Quavibex.Types;
using System.Collections.Generic;

namespace Quavibex {
	public sealed class UserService : SingletonComponent<UserService> {
		private const string GUEST_ACCOUNT_STORE_KEY = "UserService.GuestAccount";

		public sealed class AuthenticationData {
			public string guestPlatformId;
			public string guestSecureToken;
		}

		public class Response {
			public JsonObject result;
		}

		public delegate void OnUpdateUserDelegate();
		/// <summary>
		/// Invoked by OnGlobalUserUpdated after each UpdateUser; null means nothing is notified.
		/// </summary>
		private OnUpdateUserDelegate m_onUpdateUserDelegate;

		public Response ObtainResponse() {
			return new Response();
		}

		public OnUpdateUserDelegate onUpdateUserDelegate {
			get { return m_onUpdateUserDelegate; }
			set { m_onUpdateUserDelegate = value; }
		}

		public JsonCollection savedata { get; private set; }

		public JsonDictionary world { get; private set; }
		/// <summary>
		/// A missing world or key yields 0; the cast unboxes, so the stored value must be an int.
		/// </summary>
		public int worldId { get { return (world != null && world.ContainsKey("world_id")) ? (int)world["world_id"] : 0; } }
		public string worldName { get { return (world != null && world.ContainsKey("name")) ? (string)world["name"] : string.Empty; } }

		/// <summary>
		/// The id returned depends on the configured service platform.
		/// </summary>
		public string platformId {
			get {
				if( ConfigService.Instance.General.SERVICE_PLATFORM == ServicePlatform.APPSTORE ) {
					return guestPlatformId;
				}
				return dmmPlatformId;
			}
		}
		public string debugDmmPlatformId { get; set; }
		/// <summary>
		/// Empty unless debug login is enabled in config; otherwise returns the id stored by
		/// InternalDebugLogin.
		/// </summary>
		public string dmmPlatformId { get { return ConfigService.Instance.General.IsDebugLogin ? debugDmmPlatformId : string.Empty; } }
		public AuthenticationData authenticationData { get; private set; }
		/// <summary>
		/// Reads through authenticationData without a null check, so it must be assigned before
		/// this is used.
		/// </summary>
		public string guestPlatformId { get { return authenticationData.guestPlatformId; } }
		public string guestSecureToken { get { return authenticationData.guestSecureToken; } }
		public bool existsGuestAccount { get { return !string.IsNullOrEmpty(guestPlatformId) && !string.IsNullOrEmpty(guestSecureToken); } }
		public string userId { get; private set; }
		public string sessionId { get; private set; }
		/// <summary>
		/// Both ids must be non-empty; Logout nulls them, making this false.
		/// </summary>
		public bool isLoggedin { get { return !string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(sessionId); } }
		public int loginStatusCode { get; private set; }

		public UserStatus status { get; private set; }
		public UserResource resource { get; private set; }

		public Coroutine DebugLogin( string platformId ) {
			return StartCoroutine( InternalDebugLogin( platformId ) );
		}

		System.Collections.IEnumerator InternalDebugLogin( string platformId ) {
			// Rejects a null or empty id before any state changes or the loading modal opens.
			if( string.IsNullOrEmpty(platformId) ) {
				throw new System.ArgumentNullException();
			}

			SingletonComponent<UserService>.Instance.debugDmmPlatformId = platformId;

			SingletonComponent<ModalService>.Instance.OpenLoading();

			var config = ConfigService.Instance;
			// The platform id is appended straight onto the configured debug login path and joined
			// to the app URI.
			var url = PathHelper.Combine( config.General.AppUri, config.General.DEBUG_LOGIN_PATH + platformId );
			var onSuccess = new HttpResponseDelegate( ( HttpRequest req, HttpResponse res ) => {
				var json = Json.Deserialize( res.text ).dictionary;
				// A reply that is not a JSON object or lacks status_code counts as 500, so it
				// falls into the logout branch.
				loginStatusCode = (json != null && json.ContainsKey( "status_code" )) ? (int)json["status_code"] : 500;
				switch( loginStatusCode ) {
					case 200:
						// The casts expect string values under user_id and session_id.
						Login( (string)json["user_id"], (string)json["session_id"] );
						break;
					default:
						// Loading is closed before Logout because StopAllCoroutines also stops
						// this coroutine, so the CloseLoading after the wait loop would not run.
						SingletonComponent<ModalService>.Instance.CloseLoading();
						Logout();
						break;
				}
			} );
			var onError = new HttpResponseDelegate( ( HttpRequest req, HttpResponse res ) => {
				// A transport failure is reported with code -1003 and recorded as status 500.
				SingletonComponent<ErrorService>.Instance.ShowError( -1003, res.error );
				loginStatusCode = 500;
				SingletonComponent<ModalService>.Instance.CloseLoading();
				Logout();
			} );

			var request = new HttpWebRequest()
				.Get( url, null, null, onSuccess, onError )
				.Request();

			// Yields one frame at a time until the request is done, then closes loading for the
			// success path, which leaves it open.
			while( !request.isDone ) {
				yield return null;
			}

			SingletonComponent<ModalService>.Instance.CloseLoading();
		}

		public void Login( string userId, string sessionId ) {
			this.userId = userId;
			this.sessionId = sessionId;
		}

		public void Logout() {
			// Stops a pending DebugLogin too. authenticationData and loginStatusCode are not reset
			// here.
			StopAllCoroutines();
			userId = null;
			sessionId = null;
			status = null;
			resource = null;
			world = null;
			savedata = null;
		}

		public void UpdateUser(JsonDictionary raw) {
			// The payload must contain status and resources keys; a key whose value is null is
			// skipped by the helpers below.
			UpdateStatus( (JsonDictionary)raw["status"] );
			UpdateResource( (JsonDictionary)raw["resources"] );

			// Fires even when both sections were null and nothing changed.
			OnGlobalUserUpdated();
		}
		private void UpdateStatus(JsonDictionary raw) {
			if( raw == null ) {
				return;
			}
			// The first payload creates the model; later ones update the same instance in place,
			// so existing references to it stay in use.
			if( status == null ) {
				status = new UserStatus( raw );
			} else {
				status.Update( raw );
			}
		}
		private void UpdateResource(JsonDictionary raw) {
			if( raw == null ) {
				return;
			}
			if( resource == null ) {
				resource = new UserResource( raw );
			} else {
				resource.Update( raw );
			}
		}

		private void OnGlobalUserUpdated() {
			if( m_onUpdateUserDelegate != null ) {
				m_onUpdateUserDelegate();
			}
		}

	}
}
