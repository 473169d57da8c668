using UnityEngine;
using System.Collections.Generic;

namespace Quavibex
{
	// iOSとAndroidで通知番号が変わっても問題無いように文章ごとに登録
	public class LocalNotificationService
	{
		public enum NotificationType
		{
			Ruby = 0,

			ExpecitionAll = 10,
			Expecition1, Expecition2, Expecition3, Expecition4,

			OniwabanAll = 20,
			Oniwaban1, Oniwaban2,

			Gacha = 30,

			PavilionAll = 40,
			Pavilion1, Pavilion2, Pavilion3, Pavilion4,

			GardenAll = 50,
			Garden1, Garden2, Garden3, Garden4,

            Storage = 60,
		}

		public readonly static Dictionary<NotificationType, string> NotificationKeys = new Dictionary<NotificationType, string>()
		{
			{ NotificationType.Ruby             , "SpNotificationRuby" },
			{ NotificationType.ExpecitionAll    , "SpNotificationExpedition" },
			{ NotificationType.OniwabanAll      , "SpNotificationOniwaban" },
			{ NotificationType.Gacha            , "" },
			{ NotificationType.PavilionAll      , "SpNotificationPavilion" },
			{ NotificationType.GardenAll        , "SpNotificationGarden" },
            { NotificationType.Storage          , "SpNotificationStorage" }
		};

		private const string ANDROID_PLUGIN_NAME = "jp.co.override.library.Notification";

		public const string RUBY_TITLE        = "紫玉が最大個数になりました";
		public const string EXPECITION_TITLE  = "第{0}部隊が遠征を完了しました";
		public const string ONIWABAN_TITLE    = "{0}のお庭番任務が完了しました";
		public const string GACHA_TITLE       = "一血卍傑が可能になりました";
		public const string PAVILION_TITLE    = "第{0}廟室の英傑が回復しました";
		public const string GARDEN_TITLE      = "苗床で収穫が可能です";

		public static void SetLocalNotification( NotificationType notificationId, string title, string message, int secAfter )
		{
            if ( false == ConfigService.Instance.General.IsSP() ) {
                return;
            }

			if ( false == CheckOption( notificationId ) ) {
				return;
			}
			
#if UNITY_ANDROID
			AndroidJavaObject obj = new AndroidJavaObject( ANDROID_PLUGIN_NAME );
			obj.Call("SendNotificationSecAfter", new object[] { (int)notificationId, title, message, secAfter });
#endif
		}

		public static void ClearLocalNotification( NotificationType notificationId )
		{
			if ( false == ConfigService.Instance.General.IsSP() ) {
				return;
			}
						
			if ( false == CheckOption( notificationId ) ) {
				return;
			}
			// グループの通知を全削除
			switch (notificationId) {
			case NotificationType.ExpecitionAll:
				ClearLocalNotification(NotificationType.Expecition1);
				ClearLocalNotification(NotificationType.Expecition2);
				ClearLocalNotification(NotificationType.Expecition3);
				ClearLocalNotification(NotificationType.Expecition4);
				break;
			case NotificationType.OniwabanAll:
				ClearLocalNotification(NotificationType.Oniwaban1);
				ClearLocalNotification(NotificationType.Oniwaban2);
				break;
			case NotificationType.PavilionAll:
				ClearLocalNotification(NotificationType.Pavilion1);
				ClearLocalNotification(NotificationType.Pavilion2);
				ClearLocalNotification(NotificationType.Pavilion3);
				ClearLocalNotification(NotificationType.Pavilion4);
				break;
			case NotificationType.GardenAll:
				ClearLocalNotification(NotificationType.Garden1);
				ClearLocalNotification(NotificationType.Garden2);
				ClearLocalNotification(NotificationType.Garden3);
				ClearLocalNotification(NotificationType.Garden4);
				break;
			default:
#if UNITY_ANDROID
				AndroidJavaObject obj = new AndroidJavaObject( ANDROID_PLUGIN_NAME );
				obj.Call("CancelNotification", new object[] { (int)notificationId });
#endif
				break;
			}
		}

		private static void ResetLocalNotification()
		{
#if UNITY_ANDROID
			AndroidJavaObject obj = new AndroidJavaObject( ANDROID_PLUGIN_NAME );
			obj.Call("ResetNotification");
#endif
		}

		public static bool CheckOption(NotificationType type)
		{
			if ( false == (bool)SaveDataService.Instance.GetValue( "SpNotificationAll" ) ) {
				return false;
			}
			
			switch (type) {
			//　通知チェックをしない
			case NotificationType.Gacha:
			    return true;
			// グループのオプションを先に見る
			case NotificationType.Expecition1:
			case NotificationType.Expecition2:
			case NotificationType.Expecition3:
			case NotificationType.Expecition4:
				return (bool)GetOption( NotificationType.ExpecitionAll );
			case NotificationType.Oniwaban1:
			case NotificationType.Oniwaban2:
				return (bool)GetOption( NotificationType.OniwabanAll );
			case NotificationType.Pavilion1:
			case NotificationType.Pavilion2:
			case NotificationType.Pavilion3:
			case NotificationType.Pavilion4:
				return (bool)GetOption( NotificationType.PavilionAll );
			case NotificationType.Garden1:
			case NotificationType.Garden2:
			case NotificationType.Garden3:
			case NotificationType.Garden4:
				return (bool)GetOption( NotificationType.GardenAll );
			default:
				return (bool)GetOption( type );
			}
		}

		public static JsonObject GetOption( NotificationType type )
		{
			return SaveDataService.Instance.GetValue( GetNotificationKey( type ) );
		}

		public static void SetOption( NotificationType type, int val)
		{
			SaveDataService.Instance.SetValue( GetNotificationKey( type ), val );
		}

		public static string GetNotificationKey( NotificationType type )
		{
			return NotificationKeys [ type ];
		}
	}
}
