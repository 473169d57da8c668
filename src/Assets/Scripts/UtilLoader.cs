using UnityEngine;

/// <summary>
/// アセットロード状態のコールバック群.
/// </summary>
/// <typeparam name="T"> ロードアセットの型. </typeparam>
public delegate void LoadedDelegate<T> ( T t );
/// <summary>
/// Takes no arguments; unlike LoadedDelegate it hands back no asset.
/// </summary>
public delegate void LoadDisposeDelegate ( );

namespace Quavibex {
	/// <summary>
	/// アセットバンドルキャッシュの定数値.
	/// </summary>
	public enum BundleCacheLevel {
		/// <summary> どのアセットよりも先にキャッシュを破棄する. </summary>
		MIN = 0,

		/// <summary> シーン開始前に一時的にキャッシュを作る.
		/// 基本的には次のシーン内で利用されるリソースに使用する. </summary>
		SCENE_AFTER_LOAD = 10,

		/// <summary>
		/// Values rise with retention, from MIN at 0 to MAX at 100, and DEFAULT equals MIN.
		/// </summary>
		SCENE_BEGIN_LOAD = 15,

		/// <summary> どのアセットよりも優先して保持されます.
		/// 強制的に削除する場合は明示的に unload をしてください. </summary>
		MAX = 100,

		/// <summary> デフォルトのロードレベル. </summary>
		DEFAULT = MIN
	}
}
