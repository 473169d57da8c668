using UnityEngine;

namespace Quavibex
{
	/// <summary>
	/// テキスト再生タイプ
	/// </summary>
	public enum TalkPlayMode
	{
		/// <summary>
		/// Later members take 1 to 5 in order, so inserting one renumbers all that follow.
		/// </summary>
		Normal = 0, // 通常
		PullOutWaiting, // ロード中
		EndWaiting, // 最後（会話の終わり）
		Auto, // AUTOモード
		Fast, // 2倍速モード
		HideWindow, // ウィンドウを非表示状態
	}
}
