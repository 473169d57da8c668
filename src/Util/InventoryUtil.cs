namespace Quavibex {
	/// <summary>
	/// 装備のタイプです。
	/// </summary>
	public static class EquipmentType {
		/// <summary> 武器. </summary>
		public const int Weapon = 0;
		/// <summary> 防具. </summary>
		public const int Protector = 1;
		/// <summary> アクセサリー. </summary>
		public const int Accessory = 2;
	}

	/// <summary>
	/// インベントリのタブの種別.
	/// </summary>
	public static class InventoryTabType {
		/// <summary> 武器. </summary>
		public const int Weapon = 0;
		/// <summary> 防具. </summary>
		public const int Protector = 1;
		/// <summary> アクセサリー. </summary>
		public const int Accessory = 2;
		/// <summary> 装備品. </summary>
		public const int Equipment = 3;
		/// <summary> 素材. </summary>
		public const int Material = 4;
		/// <summary> 消耗品. </summary>
		public const int Supply = 5;
		/// <summary> 家具. </summary>
		public const int Furniture = 6;
		/// <summary> ブースター（ガチャチケ）. </summary>
		public const int Booster = 7;
	}
}
