/*
 * Item, furniture and background categories, plus Max, all taken from Models.Shop.Constants.
 */
namespace Quavibex
{
	public enum eShopType
	{
		Item = Models.Shop.Constants.TypeCategoryItem,
		Furniture = Models.Shop.Constants.TypeCategoryFurniture,
		BackGround = Models.Shop.Constants.TypeCategoryBackGround,
		Max = Models.Shop.Constants.TypeCategoryMax,
	}
}
