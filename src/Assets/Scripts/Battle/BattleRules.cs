/*
 * Holds fixed battle values: the 30 frames-per-second base used to scale frame counters, the
 * string keys for voices and sound effects, chance gates for the attack, damage and avoid voices,
 * and a lookup from special skill ID to that skill's voice key. Each chance gate passes when a
 * random value in 0 to 1 is at most 0.25, about one call in four, and passes on every call while
 * the shared quest state is in demo mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex.Battle {
	public static class BattleRules {

		/// <summary>
		/// Frame counters advance by BaseFps times the smoothed frame time, so one counter unit is
		/// one thirtieth of a second.
		/// </summary>
		public const float BaseFps = 30.0f;

		public const string VoiceStartRound = "_10060001";
		public const string VoiceCritical = "_10060005";
		public const string VoiceDamage = "_10060006";
		public const string VoiceDying = "_10060007";
		public const string VoiceDeath = "_10060008";
		public const string VoiceAvoid = "_10060009";
		public const string VoiceWin = "_10060010";
		public const string VoiceSpecialSkill1 = "_10080001";
		public const string VoiceSpecialSkill2 = "_10080002";
		public const string VoiceSpecialSkill3 = "_10080003";
		public const string VoiceSpecialSkill4 = "_10080004";
		public const string VoiceSpecialSkill5 = "_10080005";
		public const string VoiceSpecialSkill6 = "_10080006";

		public const string SeStartBattle = "_10550001";
		public const string SeStartRound = "_10600001";
		public const string SeSoulDamage = "_10610001";
		public const string SeDropBox = "_10620001";
		public const string SeDropBoxRare = "_10630001";
		public const string SeWin = "_10640001";
		public const string SeLose = "_10650001";
		public const string SeUseSpecialSkill = "_10700001";
		public const string SeRecoverySpecialSkill = "_10710001";

		public static bool CanPlayAttackVoice()
		{
			return Random.Range(0, 1.0f) <= 0.25f || BattleEngine.Instance.Shared.IsDemo;
		}
		public static bool CanPlayDamageVoice()
		{
			return Random.Range(0, 1.0f) <= 0.25f || BattleEngine.Instance.Shared.IsDemo;
		}
		/// <summary>
		/// True only when this hit carries life from at or above 20% of maximum to below it.
		/// Example: maxLife 1000 gives a line of 200; nowLife 250 with damage 60 leaves 190, so it
		/// returns true, while a later hit from 190 returns false because nowLife is already under
		/// the line.
		/// </summary>
		public static bool CanPlayDyingVoice(long nowLife, long maxLife, int damage)
		{
			float diff = nowLife - damage;
			float line = maxLife * 0.2f;
			return nowLife >= line && diff < line;
		}
		public static bool CanPlayAvoidVoice()
		{
			return Random.Range(0, 1.0f) <= 0.25f || BattleEngine.Instance.Shared.IsDemo;
		}


		#region スキルボイス
		/// <summary>
		/// Maps each special skill ID to one of the six VoiceSpecialSkill keys; each group of six
		/// IDs assigns the keys in its own order.
		/// </summary>
		private static Dictionary<long, string> specialVoiceTable = new Dictionary<long, string>(){
			// ファイアローラ
			{1111, VoiceSpecialSkill1},
			{1112, VoiceSpecialSkill2},
			{1113, VoiceSpecialSkill3},
			{1122, VoiceSpecialSkill4},
			{1123, VoiceSpecialSkill5},
			{1133, VoiceSpecialSkill6},
			// フリぺラ
			{1211, VoiceSpecialSkill4},
			{1212, VoiceSpecialSkill2},
			{1213, VoiceSpecialSkill5},
			{1222, VoiceSpecialSkill1},
			{1223, VoiceSpecialSkill3},
			{1233, VoiceSpecialSkill6},
			// ブルームライフ
			{1311, VoiceSpecialSkill6},
			{1312, VoiceSpecialSkill5},
			{1313, VoiceSpecialSkill3},
			{1322, VoiceSpecialSkill4},
			{1323, VoiceSpecialSkill2},
			{1333, VoiceSpecialSkill1}
		};
		/// <summary>
		/// Uses the indexer, so an ID missing from the table throws KeyNotFoundException instead of
		/// returning null.
		/// </summary>
		public static string GetSpecialSkillVoice(long skillId)
		{
			return specialVoiceTable[skillId];
		}
		#endregion
	}
}
