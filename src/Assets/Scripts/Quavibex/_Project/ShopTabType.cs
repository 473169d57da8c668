/*
 * Each shop tab takes its value from a Models.Shop.Constants category, so casts convert directly.
 */
namespace Quavibex
{
	public enum ShopTabType
	{
		RESOURCE = Models.Shop.Constants.TypeCategoryResource,
		ITEM = Models.Shop.Constants.TypeCategoryItem,
		FURNITURE = Models.Shop.Constants.TypeCategoryFurniture,
		BACKGROUND = Models.Shop.Constants.TypeCategoryBackGround,
	}
}
