/*
 * Parses a result with a status code, a name from "lucky_bag_name" and a list of prizes. Each
 * prize carries a type code, both an item and a magic name, an icon and a quantity.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
  public class Event17010101Finish
  {
    public long statusCode;
    public string luckyBagName;
    public List<Prize> prizeList;

    /// <summary>
    /// Named values 1 and 2 for Prize.type; nothing here checks type against them.
    /// </summary>
    public static class Constants
    {
      public const long TypeItem = 1;
      public const long TypeMagic = 2;
    }

    public Event17010101Finish(JsonDictionary jsonDictionary)
    {
      if (jsonDictionary == null) return;

      statusCode = jsonDictionary.GetValue("status_code", 0L);
      luckyBagName = jsonDictionary.GetValue("lucky_bag_name", string.Empty);

      // Created even without "prizes", so it is empty rather than null unless the dictionary
      // itself is null.
      prizeList = new List<Prize>();
      if (jsonDictionary.ContainsKey("prizes") && jsonDictionary["prizes"] != null)
      {
        ((JsonCollection)jsonDictionary["prizes"]).ForEach(prize => prizeList.Add(new Prize((JsonDictionary)prize)));
      }
    }

    public class Prize
    {
      public long type;
      public long itemId;
      public string itemName;
      public string magicName;
      public long iconId;
      public long quantity;

      public Prize(JsonDictionary jsonDictionary)
      {
        if (jsonDictionary == null) return;

        type = jsonDictionary.GetValue("type", 0L);
        itemId = jsonDictionary.GetValue("item_id", 0L);
        // Both itemName and magicName are read for every prize; whichever key a prize lacks falls
        // back to an empty string.
        itemName = jsonDictionary.GetValue("item_name", string.Empty);
        magicName = jsonDictionary.GetValue("magic_name", string.Empty);
        iconId = jsonDictionary.GetValue("icon_id", 0L);
        quantity = jsonDictionary.GetValue("quantity", 0L);
      }
    }
  }
}
