using System.Collections.Generic;
using Quavibex;

namespace Quavibex.Models
{
	/// <summary>
	/// ログインボーナスクラス.
	/// </summary>
	public class LoginBonus
	{

		#region メンバ変数


		/// <summary>
		/// The total count.
		/// </summary>
		public long totalCount;

		/// <summary>
		/// The seq count.
		/// </summary>
		public long seqCount;

		/// <summary>
		/// The legular bonus list.
		/// </summary>
		public List<Bonus> legularBonusList;

		/// <summary>
		/// The special bonus list.
		/// </summary>
		public List<SpecialBonus> specialBonusList;

		/// <summary>
		/// The event identifier.
		/// </summary>
		public string eventId;

		#endregion






		#region コンストラクタ


		/// <summary>
		/// Initializes a new instance of the <see cref="LoginBonus"/> class.
		/// </summary>
		/// <param name="jsonDictionary">Json dictionary.</param>
		public LoginBonus(JsonDictionary jsonDictionary)
		{
			// A null dictionary leaves both counts at 0, and both lists and eventId null.
			if (jsonDictionary == null) {
				return;
			}

			totalCount = jsonDictionary.GetValue("total_count", 0L);
			seqCount = jsonDictionary.GetValue("seq_count", 0L);

			// A list is created only when its key holds a non-null value. Otherwise the field
			// stays null rather than empty, so callers must test for null.
			var containsRegularBonus = jsonDictionary.ContainsKey("regular_bonus");
			if (containsRegularBonus && jsonDictionary["regular_bonus"] != null) {
				legularBonusList = new List<Bonus>();
				var jsonCollection = (JsonCollection)jsonDictionary["regular_bonus"];
				jsonCollection.ForEach(
					dictionary => { legularBonusList.Add(new Bonus((JsonDictionary)dictionary)); }
				);
			}

			// Same rule as regular_bonus: an absent or null key leaves specialBonusList null.
			var containsSpecialBonus = jsonDictionary.ContainsKey("special_bonus");
			if (containsSpecialBonus && jsonDictionary["special_bonus"] != null) {
				specialBonusList = new List<SpecialBonus>();
				var jsonCollection = (JsonCollection)jsonDictionary["special_bonus"];
				jsonCollection.ForEach(
					dictionary => { specialBonusList.Add(new SpecialBonus((JsonDictionary)dictionary)); }
				);
			}

			// eventId becomes empty text when the key is absent. It stays null only when the whole
			// dictionary is null.
			eventId = jsonDictionary.GetValue("event_id", string.Empty);
		}


		#endregion






		#region プロパティ


		#endregion






		#region クラス：正規
		/// <summary>
		/// 正規のボーナスクラス.
		/// </summary>
		public class Bonus
		{
			#region メンバ変数

			/// <summary>
			/// The index no.
			/// </summary>
			public long indexNo;

			/// <summary>
			/// The state.
			/// </summary>
			public long state;

			/// <summary>
			/// Money
			/// </summary>
			public long money;

			/// <summary>
			/// Magic
			/// </summary>
			public long magic;

			/// <summary>
			/// BattleCoin
			/// </summary>
			public long battleCoin;

			/// <summary>
			/// レシピ
			/// </summary>
			public Recipe recipe;

			/// <summary>
			/// カード
			/// </summary>
			public Card card;

			/// <summary>
			/// Quantity
			/// </summary>
			public long quantity;

			/// <summary>
			/// The item.
			/// </summary>
			public ItemBox item;

			#endregion



			#region コンストラクタ

			/// <summary>
			/// Initializes a new instance of the <see cref="Bonus"/> class.
			/// </summary>
			/// <param name="jsonDictionary">Json dictionary.</param>
			public Bonus(JsonDictionary jsonDictionary)
			{
				// A null dictionary leaves every amount at 0 and recipe, card and item null.
				if (jsonDictionary == null) {
					return;
				}

				indexNo = jsonDictionary.GetValue("index_no", 0L);
				state = jsonDictionary.GetValue("state", 0L);
				money = jsonDictionary.GetValue("money", 0L);
				magic = jsonDictionary.GetValue("magic", 0L);
				battleCoin = jsonDictionary.GetValue("battle_coin", 0L);

				// Every element of the recipe array overwrites recipe, so only the last one is
				// kept. An empty array leaves recipe null.
				var dic = jsonDictionary["recipe"];
				var jsonCollection = dic.collection;
				jsonCollection.ForEach(
					i => {
						recipe = new Recipe(i.dictionary);
					}
				);

				quantity = jsonDictionary.GetValue("quantity", 0L);

				// item and card are optional. An absent key or a null value leaves the field null.
				var containsItem = jsonDictionary.ContainsKey("item");
				if (containsItem && jsonDictionary["item"] != null) {
					var dic1 = (JsonDictionary)jsonDictionary["item"];
					item = new ItemBox(dic1);
				}

				var containsCard = jsonDictionary.ContainsKey("card");
				if (containsCard && jsonDictionary["card"] != null) {
					var dic2 = (JsonDictionary)jsonDictionary["card"];
					card = new Card(dic2);
				}
			}


			#endregion

		}
		#endregion

		#region クラス：特殊
		/// <summary>
		/// 特殊
		/// </summary>
		public class SpecialBonus
		{
			#region メンバ変数

			/// <summary>
			/// The index no.
			/// </summary>
			public long indexNo;

			/// <summary>
			/// The state.
			/// </summary>
			public long state;

			/// <summary>
			/// Money
			/// </summary>
			public long money;

			public long magic;

			public long battleCoin;

			/// <summary>
			/// レシピ.
			/// </summary>
			public Recipe recipe;

			/// <summary>
			/// カード.
			/// </summary>
			public Card card;

			/// <summary>
			/// Quantity1
			/// </summary>
			public long quantity1;

			public ItemBox item1;

			public long quantity2;
			public ItemBox item2;

			public long imageId;
			public string message1;
			public string message2;
			public string emotionId1;
			public string emotionId2;
			public string characterName;


			#endregion



			#region コンストラクタ

			/// <summary>
			/// Initializes a new instance of the <see cref="SpecialBonus"/> class.
			/// </summary>
			/// <param name="jsonDictionary">Json dictionary.</param>
			public SpecialBonus(JsonDictionary jsonDictionary)
			{
				// A null dictionary leaves all amounts at 0 and all text and object fields null.
				if (jsonDictionary == null) {
					return;
				}

				indexNo = jsonDictionary.GetValue("index_no", 0L);
				state = jsonDictionary.GetValue("state", 0L);
				money = jsonDictionary.GetValue("money", 0L);
				magic = jsonDictionary.GetValue("magic", 0L);
				battleCoin = jsonDictionary.GetValue("battle_coin", 0L);

				// As in Bonus, the last element of the recipe array wins, and an empty array
				// leaves recipe null.
				var dic = jsonDictionary["recipe"];
				var jsonCollection = dic.collection;
				jsonCollection.ForEach(
					i => {
						recipe = new Recipe(i.dictionary);
					}
				);

				// Each of the two slots reads its quantity and its optional item separately. A
				// missing item leaves that slot's item null while its quantity defaults to 0.
				quantity1 = jsonDictionary.GetValue("quantity_1", 0L);

				var containsItem1 = jsonDictionary.ContainsKey("item_1");
				if (containsItem1 && jsonDictionary["item_1"] != null) {
					var dic1 = (JsonDictionary)jsonDictionary["item_1"];
					item1 = new ItemBox(dic1);
				}

				quantity2 = jsonDictionary.GetValue("quantity_2", 0L);

				var containsItem2 = jsonDictionary.ContainsKey("item_2");
				if (containsItem2 && jsonDictionary["item_2"] != null) {
					var dic1 = (JsonDictionary)jsonDictionary["item_2"];
					item2 = new ItemBox(dic1);
				}

				var containsCard = jsonDictionary.ContainsKey("card");
				if (containsCard && jsonDictionary["card"] != null) {
					var dic2 = (JsonDictionary)jsonDictionary["card"];
					card = new Card(dic2);
				}

				// Text fields default to empty strings, so they are null only when the dictionary
				// itself was null.
				imageId = jsonDictionary.GetValue("image_id", 0L);

				message1 = jsonDictionary.GetValue("message_1", string.Empty);
				message2 = jsonDictionary.GetValue("message_2", string.Empty);
				emotionId1 = jsonDictionary.GetValue("emotion_id_1", string.Empty);
				emotionId2 = jsonDictionary.GetValue("emotion_id_2", string.Empty);
				characterName = jsonDictionary.GetValue("character_name", string.Empty);
			}


			#endregion

		}
		#endregion

	}
}
