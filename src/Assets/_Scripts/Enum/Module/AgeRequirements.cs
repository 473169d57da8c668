using UnityEngine;

/// <summary>
/// 年齢確認
/// </summary>

namespace Quavibex.Types
{
	public enum AgeRequirements
	{
		/// <summary>
		/// NONE is 0, so an unset value reads as undeclared.
		/// </summary>
		NONE	= 0,	//	未申告
		EVERYONE			= 1,	//	全年齢
		LIMITED				= 2,	//	年齢制限
	}

	/// <summary>
	/// 現行ゲーム基準の職業区分
	/// </summary>
	public enum JobId
	{
		/// <summary>
		/// Job ids start at 101, and 0 means no job.
		/// </summary>
		NONE		= 0,
		FIGHTER		= 101,			//	戦士：大部分のオーガ
		RONIN		= 102,			//	浪人：日本人のオーガ3名（滝夜叉丸・竜槌丸・酒呑童子・）
		ARCHER		= 103,			//	弓兵：大部分の巫女
		SOLDIER		= 104,			//	足軽：大部分の侍の少女
		WARRIOR		= 105,			//	侍　：純国産ヤマトシリーズと珊瑚
		CLERIC		= 106,			//	僧侶＆巫女：スカディ・ガラドリエル
		LOGUE		= 107,			//	童　：鈴鹿御前＆般若
		MAGICIAN	= 108,			//	魔法使い：魔神王イシュタル

	}
}
