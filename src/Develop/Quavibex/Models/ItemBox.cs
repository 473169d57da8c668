/*
 * Reads one inventory item from a JsonDictionary into public fields: Int64 ids and amounts, bool
 * flags and string texts. A null dictionary leaves every field at its C# default.
 */
using System;

namespace Quavibex.Models
{
    public class ItemBox
    {
        public Int64 itemId;
        public Int64 imageId;
        public string iconId;
        public Int64 maxQuantity;
        public Int64 quantity;
        public bool multipleUse;
        public Int64 usableType;
        public Int64 category;
        public Int64 subCategory;
        public string itemName;
        public string description;
        public string useText;
        public Int64 price;
        public string getAt;
        public bool newFlg;
        public string effectType;
        public bool canUse;
        public string expireDate;
        public int stackCount;

        public ItemBox(JsonDictionary jsonDictionary)
        {
            if (jsonDictionary == null)
            {
                return;
            }

            itemId = jsonDictionary.GetValue("item_id", (Int64) 0);
            imageId = jsonDictionary.GetValue("image_id", (Int64) 0);
            // iconId is a string that defaults to "0", while itemId and imageId are Int64 values
            // that default to 0.
            iconId = jsonDictionary.GetValue("icon_id", "0");
            maxQuantity = jsonDictionary.GetValue("max_quantity", (Int64) 0);
            quantity = jsonDictionary.GetValue("quantity", (Int64) 0);
            category = jsonDictionary.GetValue("category", (Int64) 0);
            multipleUse = jsonDictionary.GetValue("multiple_use", false);
            usableType = jsonDictionary.GetValue("usable_type", (Int64) 0);
            subCategory = jsonDictionary.GetValue("sub_category", (Int64) 0);
            itemName = jsonDictionary.GetValue("item_name", string.Empty);
            description = jsonDictionary.GetValue("description", string.Empty);
            useText = jsonDictionary.GetValue("use_text", string.Empty);
            price = jsonDictionary.GetValue("price", (Int64) 0);
            getAt = jsonDictionary.GetValue("get_at", string.Empty);
            // newFlg is read from the key new and is false when absent.
            newFlg = jsonDictionary.GetValue("new", false);
            effectType = jsonDictionary.GetValue("effect_type", string.Empty);
            canUse = jsonDictionary.GetValue("can_use", false);
            // expireDate and getAt are kept as raw strings and are not parsed as dates.
            expireDate = jsonDictionary.GetValue("expire_date", string.Empty);
            // The value is fetched as Int64 and narrowed to int; the extra (long) cast does not
            // change it.
            stackCount = (int) (long) jsonDictionary.GetValue("stack_count", (Int64) 0);
        }
    }
}
