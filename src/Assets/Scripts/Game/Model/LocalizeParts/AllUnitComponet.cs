/*
 * Static helpers that turn card, equipment and skill data into element attribute records and write
 * numeric stats into UI Text with colors that show a rise or a fall. The attack getters check the
 * elements in a fixed order (Fire, Water, Wind, Thunder, Earth, Holy, Dark) and keep only the
 * first positive value. The defence getter instead collects every positive value. The text setters
 * compare a base value with a changed one and choose white, the up color or the down color. Those
 * two colors are parsed from hex strings on every call and fall back to white if parsing fails. A
 * lookup maps each attribute to its icon texture name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;

namespace Quavibex
{
	public static class AllUnitComponet
	{//---------------------Class-------------------------
		/// <summary>
		/// TypeNone is 0 and NONE is an alias for it, so a new AttributeData, whose type defaults
		/// to 0, reads as having no attribute. The elements then count up from 1 in the same order
		/// the getters check them.
		/// </summary>
		public enum eAttributeType
		{
			TypeNone = 0,
			NONE = TypeNone,
			TypeFire,
			TypeWater,
			TypeWind,
			TypeThunder,
			TypeEarth,
			TypeHoly,
			TypeDark,
		}
		
		/// <summary>
		/// TypeNone is -1, so the weapon slot is 0, armor is 1 and the two accessory slots are 2
		/// and 3. These values are cast to long and compared with Equipments.partSlot.
		/// </summary>
		public enum eEquimentsPartSlot
		{
			TypeNone = -1,
			TypeWeapon, //武器
			TypeArmor, //防具
			TypeAccesorry1, //アクセサリー1
			TypeAccesorry2, //アクセサリー2
		}

		/// <summary>
		/// Holds one element and its amount. Left at its defaults, the type is TypeNone and num is
		/// 0, which is what the attack getters return when no element is positive.
		/// </summary>
		public class AttributeData{
			public eAttributeType type;
			public long num;
			public AttributeData(){
			}
		}

		#region 色文字列定数
		/// <summary>
		/// Parsed by getUpValueColor on each call and applied to values that went up.
		/// </summary>
		private static string upColorStr = "#8c8cff";
		#endregion
		#region	数値上下色
		/// <summary>
		/// Parsed by getDownValueColor on each call and applied to values that went down.
		/// </summary>
		private static string downColorStr = "#ee0000";

		#endregion
		#region メッソッド
		

		//武器チェック
		public static bool CheckEquipmentsWeapon(Quavibex.Models.Card card)
		{
			// Stops at the first equipment whose slot is the weapon slot. A null equipment list
			// gives false, but the card itself must not be null.
			bool isWeapon = false;
			if(card.equipmentList != null)
			{
				foreach(Equipments equipments in card.equipmentList)
				{
					if(equipments.partSlot == (long)eEquimentsPartSlot.TypeWeapon)
					{
						isWeapon = true;
						break;
					}
				}
			}
			return isWeapon;
		}

		//防御系のチェック
		public static bool CheckEquipmentsOther(Quavibex.Models.Card card)
		{
			// True if any equipment sits in the armor slot or either accessory slot. The weapon
			// slot and TypeNone are ignored, and a null list gives false.
			bool isOther = false;
			if(card.equipmentList != null)
			{
				foreach(Equipments equipments in card.equipmentList)
				{
					if(equipments.partSlot == (long)eEquimentsPartSlot.TypeArmor || 
						equipments.partSlot == (long)eEquimentsPartSlot.TypeAccesorry1 ||
						equipments.partSlot == (long)eEquimentsPartSlot.TypeAccesorry2)
					{
						isOther = true;
						break;
					}
				}
			}
			return isOther;
		}




		//スキルチェック

		public static bool CheckPassiveSkill(Quavibex.Models.Card card)
		{
			// Counts a skill only when equipStatus is 1 and it has a passive. An unequipped skill
			// that has a passive does not count.
			bool isPassive = false;
			if(card.skillList != null)
			{
				foreach(Skill skill in card.skillList)
				{
					if(skill.equipStatus == 1 && skill.passive != null)
					{
						isPassive = true;
						break;
					}
				}
			}
			return isPassive;
		}

		//攻撃属性情報
		public static AttributeData GetCardAttackAttribute(Quavibex.Models.Card card)
		{
			// Only the first positive element is kept. For example, attackFire 0, attackWater 12
			// and attackWind 30 give Water with 12, because Wind is never checked. If every
			// element is 0 or below, the result stays TypeNone with num 0.
			AttributeData data = new AttributeData();
			if(0 < card.attackFire)
			{
				data.type = eAttributeType.TypeFire;
				data.num = card.attackFire;
			}
			else if(0 < card.attackWater)
			{
				data.type = eAttributeType.TypeWater;
				data.num = card.attackWater;
			}
			else if(0 < card.attackWind)
			{
				data.type = eAttributeType.TypeWind;
				data.num = card.attackWind;
			}
			else if(0 < card.attackThunder)
			{
				data.type = eAttributeType.TypeThunder;
				data.num = card.attackThunder;
			}
			else if(0 < card.attackEarth)
			{
				data.type = eAttributeType.TypeEarth;
				data.num = card.attackEarth;
			}
			else if(0 < card.attackHoly)
			{
				data.type = eAttributeType.TypeHoly;
				data.num = card.attackHoly;
			}
			else if(0 < card.attackDark)
			{
				data.type = eAttributeType.TypeDark;
				data.num = card.attackDark;
			}
			return data;
		}

		//攻撃属性情報
		public static AttributeData GetEquipmentsAttackAttribute(Quavibex.Models.Equipments equipments)
		{
			// Applies the same first-positive rule to the equipment's attack fields.
			AttributeData data = new AttributeData();
			if(0 < equipments.attackFire)
			{
				data.type = eAttributeType.TypeFire;
				data.num = equipments.attackFire;
			}
			else if(0 < equipments.attackWater)
			{
				data.type = eAttributeType.TypeWater;
				data.num = equipments.attackWater;
			}
			else if(0 < equipments.attackWind)
			{
				data.type = eAttributeType.TypeWind;
				data.num = equipments.attackWind;
			}
			else if(0 < equipments.attackThunder)
			{
				data.type = eAttributeType.TypeThunder;
				data.num = equipments.attackThunder;
			}
			else if(0 < equipments.attackEarth)
			{
				data.type = eAttributeType.TypeEarth;
				data.num = equipments.attackEarth;
			}
			else if(0 < equipments.attackHoly)
			{
				data.type = eAttributeType.TypeHoly;
				data.num = equipments.attackHoly;
			}
			else if(0 < equipments.attackDark)
			{
				data.type = eAttributeType.TypeDark;
				data.num = equipments.attackDark;
			}
			return data;
		}

		//防御属性情報
		public static List<AttributeData> GetEquipmentsDefenceAttribute(Quavibex.Models.Equipments equipments)
		{
			// Unlike the attack getters, each positive defence element gets its own entry, in enum
			// order. An item with no positive defence returns an empty list, not null.
			List<AttributeData> list = new List<AttributeData>();
			if(0 < equipments.defenseFire)
			{
				AttributeData data = new AttributeData();
				data.type = eAttributeType.TypeFire;
				data.num = equipments.defenseFire;
				list.Add(data);
			}
			if(0 < equipments.defenseWater)
			{
				AttributeData data = new AttributeData();
				data.type = eAttributeType.TypeWater;
				data.num = equipments.defenseWater;
				list.Add(data);
			}
			if(0 < equipments.defenseWind)
			{
				AttributeData data = new AttributeData();
				data.type = eAttributeType.TypeWind;
				data.num = equipments.defenseWind;
				list.Add(data);
			}
			if(0 < equipments.defenseThunder)
			{
				AttributeData data = new AttributeData();
				data.type = eAttributeType.TypeThunder;
				data.num = equipments.defenseThunder;
				list.Add(data);
			}
			if(0 < equipments.defenseEarth)
			{
				AttributeData data = new AttributeData();
				data.type = eAttributeType.TypeEarth;
				data.num = equipments.defenseEarth;
				list.Add(data);
			}
			if(0 < equipments.defenseHoly)
			{
				AttributeData data = new AttributeData();
				data.type = eAttributeType.TypeHoly;
				data.num = equipments.defenseHoly;
				list.Add(data);
			}
			if(0 < equipments.defenseDark)
			{
				AttributeData data = new AttributeData();
				data.type = eAttributeType.TypeDark;
				data.num = equipments.defenseDark;
				list.Add(data);
			}
			return list;
		}

		

		//スキル攻撃属性情報
		public static AttributeData GetSkillAttackAttribute(Quavibex.Models.Skill skill)
		{
			AttributeData data = new AttributeData();
			// A skill without a passive returns the default TypeNone with num 0.
			if(skill.passive != null)
			{
				if(0 < skill.passive.attackFire)
				{
					data.type = eAttributeType.TypeFire;
					data.num = skill.passive.attackFire;
				}
				else if(0 < skill.passive.attackWater)
				{
					data.type = eAttributeType.TypeWater;
					data.num = skill.passive.attackWater;
				}
				else if(0 < skill.passive.attackWind)
				{
					data.type = eAttributeType.TypeWind;
					data.num = skill.passive.attackWind;
				}
				else if(0 < skill.passive.attackThunder)
				{
					data.type = eAttributeType.TypeThunder;
					data.num = skill.passive.attackThunder;
				}
				else if(0 < skill.passive.attackEarth)
				{
					data.type = eAttributeType.TypeEarth;
					data.num = skill.passive.attackEarth;
				}
				else if(0 < skill.passive.attackHoly)
				{
					data.type = eAttributeType.TypeHoly;
					data.num = skill.passive.attackHoly;
				}
				else if(0 < skill.passive.attackDark)
				{
					data.type = eAttributeType.TypeDark;
					data.num = skill.passive.attackDark;
				}
			}
			return data;
		}

		#region ステータスセット

		public static void SetParamText(Text text, long baseParam, long changeParam)
		{
			// Shows changeParam and sets the color to white whatever baseParam is.
			text.text = changeParam.ToString();
			if(baseParam != changeParam)
			{
				text.color = Color.white;
			}
			else
			{
				text.color = Color.white;
			}
		}

		public static void SetChangeParamText(Text text, long baseParam, long changeParam)
		{
			// For base 100 and change 120 this shows "120" in the up color. For change 80 it shows
			// "80" in the down color. Equal values show the base in white.
			if(baseParam == changeParam)
			{
				text.text = baseParam.ToString();
				text.color = Color.white;
			}
			else if(baseParam < changeParam)
			{
				text.text = changeParam.ToString();
				text.color = getUpValueColor();
			}
			else
			{
				text.text = changeParam.ToString();
				text.color = getDownValueColor();
			}
		}

		public static void SetChangeParamBaseText(Text text, long baseParam, long changeParam)
		{
			// Shows only the difference. Base 100 with change 120 gives "(+20)". Change 80 gives
			// num -20, so "(-20)", with the minus sign coming from ToString. Equal values clear
			// the text and leave its color as it was.
			if(baseParam == changeParam)
			{
				text.text = string.Empty;
			}
			else if(baseParam < changeParam)
			{
				long num = changeParam - baseParam;
				text.text = "(+" + num.ToString() + ")";
				text.color = getUpValueColor();
			}
			else
			{
				long num = changeParam - baseParam;
				text.text = "(" + num.ToString() + ")";
				text.color = getDownValueColor();
			}
		}

		public static void SetPlusMinusParameText(Text text, long param)
		{
			// Clamps the value to the range -50..50, and a clamped value is shown as the bound in
			// yellow, so 73 shows "50". Inside the range, 0 is white, positive values use the up
			// color and negative values the down color. Positive values are printed without a plus
			// sign.
			if(param < -50)
			{
				text.color = Color.yellow;
				text.text = "-50";
			}
			else if(50 < param)
			{
				text.color = Color.yellow;
				text.text = "50";
			}
			else
			{
				if(param == 0)
				{
					text.color = Color.white;
				}
				else if(0 < param)
				{
					text.color = text.color = getUpValueColor();
				}
				else
				{
					text.color = getDownValueColor();
				}
				text.text = param.ToString();
			}
		}

		public static void SetTextNumOrBlank(Text text, long num)
		{
			// A zero value shows as blank text rather than "0".
			if(num != 0)
			{
				text.text = num.ToString();
			}
			else
			{
				text.text = string.Empty;
			}
		}
		#endregion

		#region 属性アイコン情報取得
		//属性テクスチャ名
		public static string GetAttributeIconName(eAttributeType type)
		{
			// Returns an empty string for TypeNone and for any value not listed below.
			string str = string.Empty;
			switch(type)
			{
			case eAttributeType.TypeFire:
				str = "fire";
				break;
			case eAttributeType.TypeWater:
				str = "water";
				break;
			case eAttributeType.TypeWind:
				str = "wind";
				break;
			case eAttributeType.TypeThunder:
				str = "thunder";
				break;
			case eAttributeType.TypeEarth:
				str = "earth";
				break;
			case eAttributeType.TypeHoly:
				str = "holy";
				break;
			case eAttributeType.TypeDark:
				str = "dark";
				break;
			}
			return str;
		}

		private static Color getUpValueColor()
		{
			// Starts from white, so a hex string that fails to parse still gives a usable color.
			Color color = Color.white;
			Color tempColor;
			if(ColorUtility.TryParseHtmlString(upColorStr, out tempColor))
			{
				color = tempColor;
			}
			return color;
		}

		private static Color getDownValueColor()
		{
			Color color = Color.white;
			Color tempColor;
			if(ColorUtility.TryParseHtmlString(downColorStr, out tempColor))
			{
				color = tempColor;
			}
			return color;
		}
		#endregion

		#endregion
	}
}
