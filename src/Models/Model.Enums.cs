/*
 * Nested enums for model values; EquipmentsType numbers the four equipment slots zero to three.
 */
namespace Quavibex.Models
{
	public abstract partial class Model
	{
		public static class Enums
		{
			/// <summary>
			/// 装備スロットの種類
			/// </summary>
			public enum EquipmentsType
			{
				Weapon = 0,
				Sub = 1,
				Protect = 2,
				Accessories = 3,
			}
		}
	}
}
