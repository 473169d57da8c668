using UnityEngine;


public class SystemSoundNames : MonoBehaviour {
	/// <summary>
	/// Values are explicit, so reordering members does not change them.
	/// </summary>
	public enum SysSeNames
	{
		// セレクト音
		BUTTON_OK     = 0,			// 決定ボタン
		BUTTON_CANCEL = 1,			// キャンセルボタン
		
		// ガチャ音
        BUTTON_GACHA_SELECT = 2,        // ガチャボタン
		BUTTON_GACHA_OK     = 3			// ガチャ決定ボタン
	}
}
