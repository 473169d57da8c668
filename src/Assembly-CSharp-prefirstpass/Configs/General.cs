/*
 * Holds general settings as a Unity ScriptableObject asset: server endpoints and paths, the
 * encryption key and IV, network and debug switches, and external page links. It also derives
 * platform checks from the service platform value.
 */
using Quavibex.Types;
using UnityEngine;

namespace Quavibex.Configs
{
	/// <summary>
	/// 汎用設定 (Resources/ConfigService の general)
	/// </summary>
	public class General : ScriptableObject
	{
		public string Version;
		public ServicePlatform SERVICE_PLATFORM;
		public string ENVIROMENT_KEY;
		public string InitializeUri;
		public string AppUri;
		public string AssetUri;
		public string ImgUri;
		public string TemporaryUri;
		public string LoginUri;
		public string PaymentUri;
		public string OSPlatformPath;
		public string ApiPath;
		public string ENCRYPT_KEY;
		public string ENCRYPT_IV;
		public bool NoEncryptionNetworkResponse;
		public bool OUTPUT_NETWORK_RESPONSE;
		public bool GuestEnable;
		public bool IsDevelopment;
		public bool IsDebugLogin;
		public string DEBUG_LOGIN_PATH;
		public string GameGiftUrl;
		public string AppReviewUrl;

		/// <summary>
		/// スマートフォン版かどうか
		/// </summary>
		public bool IsSP()
		{
			// Every platform value other than DMM counts as the smartphone build, so an added
			// platform value is treated as smartphone unless this check changes.
			return SERVICE_PLATFORM != ServicePlatform.DMM;
		}

		public bool IsIOS { get { return SERVICE_PLATFORM == ServicePlatform.APPSTORE; } }

		public bool IsAndroid { get { return SERVICE_PLATFORM == ServicePlatform.GOOGLEPLAY; } }
	}
}
