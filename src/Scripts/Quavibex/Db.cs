namespace Quavibex
{
	/// <summary>
	/// サーバーのデータの区分値
	/// </summary>
	public static class Db
	{
		/// <summary>ジョブランク</summary>
		public static class JobRank
		{
			public const long Basis = 1;	// 基礎職
			public const long Advanced = 2;	// 上級職
		}

		/// <summary>スキルの継承種類</summary>
		public static class AcquisitionMethod
		{
			public const long Inheritance = 1;	// 継承
		}

		/// <summary>スキルの開放ステータス</summary>
		public static class ReleaseStatus
		{
			public const long Incomplete = 0;	// 未開放
			public const long Complete = 1;		// 開放済
		}

		/// <summary>スキルの開放種類</summary>
		public static class ReleaseType
		{
			public const long HolyAndDark = 2;	// 陰陽転身
		}

		/// <summary>スキルの開放ジョブの種類</summary>
		public static class ReleaseJobType
		{
			public const long Holy = 2;	// 陽転身
			public const long Dark = 3;	// 陰転身
		}
	}
}
