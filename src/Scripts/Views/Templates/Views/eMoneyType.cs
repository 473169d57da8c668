/*
 * Price currency types, taken from the Models.Shop.Constants price values.
 */
namespace Quavibex
{
	public enum eMoneyType
	{
		Magic = Models.Shop.Constants.TypePriceMagic,
		BattleCoin = Models.Shop.Constants.TypePriceBattleCoin,
	}
}
