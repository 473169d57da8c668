/*
 * Declares a platform parameter switcher with general, PC and SP update methods, and the BGM key
 * enum.
 */
using UnityEngine;

namespace Quavibex {
	/// <summary>
	/// プラットフォーム固有のパラメータを切り替える.
	/// </summary>
	public interface IPlatformSwitcher {
		void UpdateParameter ( );
		void UpdatePcParameter ( );
		void UpdateSpParameter ( );
	}

	/// <summary>
	/// BGMマスターのキーです。これを文字に変換（to_string）したものがmaster上のキーになります。
	/// </summary>
	public enum BgmKeys {
		MainTheme = 1,
		/// <summary>
		/// Gacha takes 2 and each later key one more, so AutumnBattle is 16.
		/// </summary>
		Gacha,
		Battle,
		BossBattle,
		SpecialBattle,
		Story,
		Map,
		ScenarioPlain,
		ScenarioDungeon,
		ScenarioSerious,
		ScenarioHeartwarming,
		ScenarioTower,
		QuestResult,
		Title,
		AutumnPage,
        AutumnBattle
    }
}
