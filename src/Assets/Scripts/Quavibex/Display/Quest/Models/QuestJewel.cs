/*
 * Holds quest jewel display state. UpdateJewel, also run from Initialize, unpacks one packed
 * status number into a fresh list of Jewel slots; SetRecovery stores recovery costs from a
 * separate response. The static LocalNotificationJewel schedules or clears the refill notification
 * from a current jewel count.
 */
using System.Collections.Generic;
using Quavibex.Models;

namespace Quavibex.Models
{
	public class QuestJewel : Model
	{
		public static class Constants
		{
			public const int JewelTypeBlack = 0;
			public const int JewelTypeSmall = 1;
			public const int JewelTypeFull = 2;
			public const int JewelTypeNon = 3;
			public const int MaxJewelNum = 8;
			public const int OneRecoveryJewelSec = 1800;
		}

		public List<Jewel> jewels;

		public Recovery recovery;

		// コンストラクタ.
		public QuestJewel(JsonDictionary raw) : base(raw){ }
		
		protected override void Initialize (JsonDictionary raw)
		{
			UpdateJewel (raw);
		}

		public void UpdateJewel(JsonDictionary raw){
			if(raw == null) return;
			jewels = new List<Jewel>();
			// quest_bet_status packs two digits: tens give the slot count, units the status of the
			// last slot. For 35, slots 0 and 1 are JewelTypeFull and slot 2 gets 5; for 7 no slot
			// is made; for 30 the last slot gets 0.
			int jewelNum = (int)raw.GetValue ("quest_bet_status", (long)0);
			int fullJewelNum = jewelNum / 10;
			int smallJewelNum = jewelNum % 10;
			for (int i = 0; i < fullJewelNum; i++) {
				Jewel jewel = new Jewel ();
				jewel.position = i;
				if (i == fullJewelNum - 1) {
					jewel.status = smallJewelNum;
				} else {
					jewel.status = (int)Constants.JewelTypeFull;
				}
				jewels.Add (jewel);
			}
		}

		public void SetRecovery(JsonDictionary raw){
			if(raw == null) return;
			recovery = new Recovery (raw);
		}

		public static void LocalNotificationJewel(int jewelNum){
			// The delay is the missing count times 1800, matching OneRecoveryJewelSec: 5 jewels
			// gives 3 × 1800 = 5400; a count above MaxJewelNum gives a negative value that is
			// still passed on, and exactly 8 clears the notification.
			int minusJewel = Quavibex.Models.QuestJewel.Constants.MaxJewelNum - jewelNum;
			if(minusJewel != 0)
			{
				LocalNotificationService.SetLocalNotification(LocalNotificationService.NotificationType.Ruby, "紫玉が最大個数になりました", "紫玉が最大個数になりました", minusJewel * 1800);
			}
			else
			{
				//最大数まで回復しているとき
				LocalNotificationService.ClearLocalNotification(LocalNotificationService.NotificationType.Ruby);
				
			}
		}

		public class Jewel
		{
			public int position;	//位置
			public int status;		//状態

			public Jewel(){}
		}

		public class Recovery
		{
			public int recoveryNeedMagic;
			public bool isHaveRecoveryNeedMagic;
			public int minusRecoveryNeedMagic;
			public int fullRecoveryNeedMagic;
			public bool isHaveFullRecoveryNeedMagic;
			public int minusFullRecoveryNeedMagic;
			public Recovery(JsonDictionary raw){
				if (raw == null) return;
				recoveryNeedMagic = (int)raw.GetValue ("recovery_need_magic", (long)0);
				isHaveRecoveryNeedMagic = raw.GetValue ("is_have_recovery_need_magic", false);
				minusRecoveryNeedMagic = (int)raw.GetValue ("minus_recovery_need_magic", (long)0);
				fullRecoveryNeedMagic = (int)raw.GetValue ("full_recovery_need_magic", (long)0);
				isHaveFullRecoveryNeedMagic = raw.GetValue ("is_have_full_recovery_need_magic", false);
				minusFullRecoveryNeedMagic = (int)raw.GetValue ("minus_full_recovery_need_magic", (long)0);
			}
		}
	}
}
