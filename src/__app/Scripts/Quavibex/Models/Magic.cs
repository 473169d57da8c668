
namespace Quavibex.Models
{
	public class Magic : Model
	{
		/// <summary>
		/// Gets the magic shop identifier.
		/// </summary>
		/// <value>The magic shop id.</value>
		public string magicShopId { get; private set; }

		/// <summary>
		/// Gets the available.
		/// </summary>
		/// <value>The available.</value>
		public int available { get; private set; }

		/// <summary>
		/// Gets the disp priority.
		/// </summary>
		/// <value>The disp priority.</value>
		public int dispPriority { get; private set; }

		/// <summary>
		/// Gets the quantity.
		/// </summary>
		/// <value>The quantity.</value>
		public int quantity { get; private set; }

		/// <summary>
		/// Gets the new quantity.
		/// </summary>
		/// <value>The new quantity.</value>
		public int newQuantity { get; private set; }

		/// <summary>
		/// Gets the price.
		/// </summary>
		/// <value>The price.</value>
		public int price { get; private set; }

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string name { get; private set; }

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string description { get; private set; }

		/// <summary>
		/// Gets the icon identifier.
		/// </summary>
		/// <value>The icon identifier.</value>
		public string iconId { get; private set; }

		/// <summary>
		/// Gets the type of the sale.
		/// </summary>
		/// <value>The type of the sale.</value>
		public string saleType { get; private set; }

		/// <summary>
		/// Gets the dmm image URL.
		/// </summary>
		/// <value>The dmm image URL.</value>
		public string dmmImageUrl { get; private set; }

		/// <summary>
		/// Gets the game image URL.
		/// </summary>
		/// <value>The game image URL.</value>
		public string gameImageUrl { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="Quavibex.Models.Magic"/> bargain.
		/// </summary>
		/// <value><c>true</c> if bargain; otherwise, <c>false</c>.</value>
		public bool bargain { get; private set; }

		/// <summary>
		/// Gets the sku identifier.
		/// </summary>
		/// <value>The sku identifier.</value>
		public string skuId { get; private set; }

		/// <summary>
		/// Gets the type of the icon.
		/// </summary>
		/// <value>The type of the icon.</value>
		public int iconType { get; private set; }

		/// <summary>
		/// Gets the product_id.
		/// </summary>
		/// <value>The product_id.</value>
		public string product_id { get; private set; }


		public Magic(JsonDictionary raw) : base(raw) {}

		/// <summary>
		/// Most string fields default to "0" rather than empty text, including name, description
		/// and both image URLs. Code that detects a missing value must compare against "0".
		/// </summary>
		protected override void Initialize(JsonDictionary raw)
		{
			magicShopId  = raw.GetValue("magic_shop_id", "0");
			// available defaults to 1, while the other counts default to 0. Every int here comes
			// from a long by unchecked cast, so values outside the int range wrap.
			available    = (int)raw.GetValue("available", 1L);
			dispPriority = (int)raw.GetValue("disp_priority", 0L);
			quantity     = (int)raw.GetValue("quantity", 0L);
			newQuantity  = (int)raw.GetValue("new_quantity", 0L);
			price        = (int)raw.GetValue("price", 0L);
			name         = raw.GetValue("name", "0");
			description  = raw.GetValue("description", "0");
			iconId       = raw.GetValue("icon_id", "0");
			// saleType is read from the "discount" key.
			saleType     = raw.GetValue("discount", "0");
			dmmImageUrl  = raw.GetValue("dmm_image_url", "0");
			gameImageUrl = raw.GetValue("game_image_url", "0");
			// bargain defaults to false when the key is absent.
			bargain      = raw.GetValue("bargain", false);
			skuId        = raw.GetValue("sku_id", "0");
			iconType     = (int)raw.GetValue("icon_type", 0L);
			product_id   = raw.GetValue("product_id", "0");
		}
	}
}
