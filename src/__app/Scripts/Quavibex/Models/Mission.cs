
namespace Quavibex.Models
{
	/// <summary>
	/// This is a plain data class, not a Model. A null dictionary leaves every field at its type
	/// default: 0, false or null.
	/// </summary>
	public class Mission
	{

		#region メンバ変数

		/// <summary>
		/// The mission identifier.
		/// </summary>
		public long missionId;

		/// <summary>
		/// The description.
		/// </summary>
		public string description;

		/// <summary>
		/// The type of the mission.
		/// </summary>
		public long missionType;

		/// <summary>
		/// The category type.
		/// </summary>
		public long categoryType;

		/// <summary>
		/// The has expire date.
		/// </summary>
		public long hasExpireDate;

		/// <summary>
		/// The expire date.
		/// </summary>
		public string expireDate;

		public bool attained;

		public bool confirmed;

		public long resource1;

		public long resource2;

		public long resource3;

		public long resource4;

		public long money;

		public long magic;

		public long battleCoin;

		/// <summary>
		/// The item identifier1.
		/// </summary>
		public long itemId1;

		public string itemName1;

		/// <summary>
		/// The item icon identifier1.
		/// </summary>
		public long itemIconId1;

		/// <summary>
		/// The item quantity1.
		/// </summary>
		public long itemQuantity1;

		/// <summary>
		/// The item identifier2.
		/// </summary>
		public long itemId2;

		public string itemName2;

		/// <summary>
		/// The item icon identifier2.
		/// </summary>
		public long itemIconId2;

		/// <summary>
		/// The item quantity2.
		/// </summary>
		public long itemQuantity2;

		/// <summary>
		/// The keep count.
		/// </summary>
		public long keepCount;

		/// <summary>
		/// The need count.
		/// </summary>
		public long needCount;

		/// <summary>
		/// The item limit.
		/// </summary>
		public bool itemLimit;

		#endregion






		#region コンストラクタ

		/// <summary>
		/// Initializes a new instance of the <see cref="Mission"/> class.
		/// </summary>
		/// <param name="jsonDictionary">Json dictionary.</param>
		public Mission(JsonDictionary jsonDictionary)
		{
			if (jsonDictionary == null) {
				return;
			}

			// With a dictionary present, absent text keys become empty strings and absent numbers
			// become 0, so null text means no dictionary was given.
			missionId = jsonDictionary.GetValue("mission_id", 0L);
			description = jsonDictionary.GetValue("description", string.Empty);
			missionType = jsonDictionary.GetValue("mission_type", 0L);
			categoryType = jsonDictionary.GetValue("category_type", 0L);
			// hasExpireDate is numeric, and expireDate is kept as raw text; nothing here parses or
			// checks it.
			hasExpireDate = jsonDictionary.GetValue("has_expire_date", 0L);
			expireDate = jsonDictionary.GetValue("expire_date", string.Empty);
			attained = jsonDictionary.GetValue("attained", false);
			confirmed = jsonDictionary.GetValue("confirmed", false);
			resource1 = jsonDictionary.GetValue("resource_1", 0L);
			resource2 = jsonDictionary.GetValue("resource_2", 0L);
			resource3 = jsonDictionary.GetValue("resource_3", 0L);
			resource4 = jsonDictionary.GetValue("resource_4", 0L);
			money = jsonDictionary.GetValue("money", 0L);
			magic = jsonDictionary.GetValue("magic", 0L);
			battleCoin = jsonDictionary.GetValue("battle_coin", 0L);
			// There are two reward item slots, each made of id, name, icon id and quantity under
			// keys ending in _1 or _2. An absent slot reads as id 0 with quantity 0.
			itemId1 = jsonDictionary.GetValue("item_id_1", 0L);
			itemName1 = jsonDictionary.GetValue("item_name_1", string.Empty);
			itemIconId1 = jsonDictionary.GetValue("item_icon_id_1", 0L);
			itemQuantity1 = jsonDictionary.GetValue("item_quantity_1", 0L);
			itemId2 = jsonDictionary.GetValue("item_id_2", 0L);
			itemName2 = jsonDictionary.GetValue("item_name_2", string.Empty);
			itemIconId2 = jsonDictionary.GetValue("item_icon_id_2", 0L);
			itemQuantity2 = jsonDictionary.GetValue("item_quantity_2", 0L);
			keepCount = jsonDictionary.GetValue("keep_count", 0L);
			needCount = jsonDictionary.GetValue("need_count", 0L);
			// itemLimit defaults to false when the key is absent.
			itemLimit = jsonDictionary.GetValue("item_limit", false);

		}

		#endregion




	}
}
