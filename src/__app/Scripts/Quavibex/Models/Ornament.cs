/*
 * Holds one ornament item read from JSON: identity and display text, owned quantity, grid
 * footprint and pixel height, and integer flags for passing, object type, animation and placement.
 */
namespace Quavibex.Models
{
	public class Ornament
	{
		#region  Constants

		/// <summary>
		/// Object type codes: 1 for figurine, 2 for carpet; objectType holds the raw number read
		/// from JSON.
		/// </summary>
		public static class Constants
		{
			public const int objectTypeFigurine = 1;
			public const int ObjectTypeCarpet = 2;
		}

		#endregion

		public string itemId;
		public string figurineId;
		public long quantity;
		public bool newFlg;
		public string iconId;
		public string itemName;
		public int gridDepth;
		public int gridWidth;
		public int gridHeight;
		public int heightPixel;
		public int passing;
		public int objectType;
		public int type;
		public int animationFlg;
		public string description;
		public int setImpossibleFlg;
		public string getAt;


		/// <summary>
		/// Initializes a new instance of the <see cref="Quavibex.Models.Ornament"/> class.
		/// </summary>
		/// <param name="jsonDictionary">Json dictionary.</param>
		public Ornament(JsonDictionary jsonDictionary)
		{
			// Each read passes its own fallback, so absent keys give an empty string, zero or
			// false; there is no null check on the dictionary itself.
			itemId           = jsonDictionary.GetValue("item_id", string.Empty);
			figurineId       = jsonDictionary.GetValue("figurine_id", string.Empty);
			quantity         = jsonDictionary.GetValue("quantity", 0L);
			// newFlg comes from the key "new"; getAt below stays an unparsed string.
			newFlg           = jsonDictionary.GetValue("new", false);
			iconId           = jsonDictionary.GetValue("icon_id", string.Empty);
			itemName         = jsonDictionary.GetValue("item_name", string.Empty);
			// Numbers are read as long and cast to int.
			gridDepth        = (int)jsonDictionary.GetValue("grid_depth", 0L);
			gridWidth        = (int)jsonDictionary.GetValue("grid_width", 0L);
			gridHeight       = (int)jsonDictionary.GetValue("grid_height", 0L);
			heightPixel      = (int)jsonDictionary.GetValue("height_pixel", 0L);
			animationFlg     = (int)jsonDictionary.GetValue("animation_flg", 0L);
			passing          = (int)jsonDictionary.GetValue("passing", 0L);
			objectType       = (int)jsonDictionary.GetValue("object_type", 0L);
			type             = (int)jsonDictionary.GetValue("type", 0L);
			description      = jsonDictionary.GetValue("description", string.Empty);
			setImpossibleFlg = (int)jsonDictionary.GetValue("set_impossible_flg", 0L);
			getAt            = jsonDictionary.GetValue("get_at", string.Empty);
		}
	}
}
