/*
 * Describes one shop entry and the price options it can be bought with. Initialize copies the
 * top-level JSON fields and seeds prices with one Price mirroring them. AddType then appends a
 * further Price for each extra JSON entry passed to it. prices[0] therefore matches the top-level
 * fields, and later entries come from AddType calls.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
	public class Shop : Model
	{
		public string itemShopId;
		public string iconId;
		public int category;
		public int type;
		public int priority;
		public string name;
		public string description;
		public string goodsId;
		public int buyLimit;
		public int priceValue;
		public int priceType;
		public bool saleMark;
		public int usingAutomatic;
		public int quantity;
		public int iconType;
		public int boughtCount;
		public int canPurchaseCount;
		public bool soldOutFlg;
		public bool newFlg;
		public List<Price> prices;

		public Shop(JsonDictionary raw)
			: base(raw)
		{
		}

		protected override void Initialize(JsonDictionary raw)
		{
			this.itemShopId = raw.GetValue("item_shop_id", "0");
			this.iconId = raw.GetValue("icon_id", "0");
			this.category = (int)raw.GetValue("category", 0L);
			this.type = (int)raw.GetValue("type", 0L);
			this.priority = (int)raw.GetValue("priority", 0L);
			this.name = raw.GetValue("name", string.Empty);
			this.description = raw.GetValue("description", string.Empty);
			this.goodsId = raw.GetValue("goods_id", "0");
			this.priceValue = (int)raw.GetValue("price_value", 0L);
			this.priceType = (int)raw.GetValue("price_type", 0L);
			this.saleMark = raw.GetValue("sale_mark", false);
			this.usingAutomatic = (int)raw.GetValue("using_automatic", 0L);
			this.iconType = (int)raw.GetValue("icon_type", 0L);
			this.canPurchaseCount = (int)raw.GetValue("can_purchase_count", 0L);
			this.boughtCount = (int)raw.GetValue("bought_count", 0L);
			this.soldOutFlg = raw.GetValue("sold_out_flg", false);
			this.newFlg = raw.GetValue("new", false);
			// buyLimit falls back to -1 when absent, unlike the other counts, which fall back to
			// 0.
			this.buyLimit = (int)raw.GetValue("buy_limit", -1L);
			// Only the first element of quantities is used. An empty collection gives 0, and an
			// absent key leaves quantity at its default of 0.
			JsonObject @object = raw.GetObject("quantities");
			if (@object != null)
			{
				this.quantity = ((@object.collection.Count > 0) ? ((int)@object.collection[0]) : 0);
			}
			this.prices = new List<Price>();
			// The first Price copies fields already assigned above, so these assignments must stay
			// after the reads they copy.
			Price item = new Price();
			item.priceValue = this.priceValue;
			item.quantity = this.quantity;
			item.type = this.type;
			item.priceType = this.priceType;
			item.goodsId = this.goodsId;
			item.itemShopId = this.itemShopId;
			item.description = this.description;
			this.prices.Add(item);
		}

		/// <summary>
		/// Does nothing until Initialize has created prices. The new Price is read from raw on its
		/// own, while the top-level fields keep describing the first option. Its quantity stays 0
		/// when quantities is absent or empty.
		/// </summary>
		public void AddType(JsonDictionary raw)
		{
			if (this.prices == null)
			{
				return;
			}
			Price item = new Price();
			item.priceValue = (int)raw.GetValue("price_value", 0L);
			JsonObject @object = raw.GetObject("quantities");
			if (@object != null)
			{
				item.quantity = ((@object.collection.Count > 0) ? ((int)@object.collection[0]) : 0);
			}
			item.type = (int)raw.GetValue("type", 0L);
			item.priceType = (int)raw.GetValue("price_type", 0L);
			item.goodsId = raw.GetValue("goods_id", "0");
			item.itemShopId = raw.GetValue("item_shop_id", "0");
			item.description = raw.GetValue("description", string.Empty);
			this.prices.Add(item);
		}

		public class Price
		{
			public string itemShopId;
			public string goodsId;
			public string description;
			public int priceValue;
			public int quantity;
			public int priceType;
			public int type;
		}

		public static class Constants
		{
			public const int TypeCategoryResource = 1;
			public const int TypeCategoryItem = 2;
			public const int TypeCategoryFurniture = 3;
			public const int TypeCategoryBackGround = 4;
			public const int TypeCategoryMax = 5;
			public const int TypeIconNon = 0;
			public const int TypeIconFirst = 1;
			public const int TypeIconLimit = 2;
			public const int TypePriceMagic = 1;
			public const int TypePriceMoney = 2;
			public const int TypePriceBattleCoin = 3;
		}
	}
}
