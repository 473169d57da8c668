/*
 * Reads one received gift item, with its ids, texts and quantity, from a JsonDictionary. A null
 * dictionary leaves every field at its C# default.
 */
using System;

namespace Quavibex.Models
{
    public class GiftGet
    {
        public Int64 itemId;
        public Int64 iconId;
        public string itemName;
        public string description;
        public Int64 quantity;
        
        public GiftGet(JsonDictionary jsonDictionary)
        {
            if (jsonDictionary == null)
            {
                return;
            }
            
            // Ids and quantity are Int64 with a GetValue default of 0; the name and description
            // default to string.Empty.
            itemId = jsonDictionary.GetValue("item_id", (Int64)0);
            iconId = jsonDictionary.GetValue("icon_id", (Int64)0);
            itemName = jsonDictionary.GetValue("item_name", string.Empty);
            description = jsonDictionary.GetValue("description", string.Empty);
            quantity = jsonDictionary.GetValue("quantity", (Int64)0);
        }
    }
}
