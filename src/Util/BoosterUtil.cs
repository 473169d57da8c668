/*
 * Holds integer codes for booster loads: normal is 0, and the two gacha types are 1 and 2.
 */
namespace Quavibex {
	/// <summary>
	/// ロードするブースターのタイプです。
	/// </summary>
	public static class LoadBoosterType {
		public const int TypeNormal = 0;
		public const int TypeGacha1 = 1;
		public const int TypeGacha2 = 2;
	}
}
