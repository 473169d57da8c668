/*
 * Reads a campaign's three boost amounts, three tribe target flags and expiry from a
 * JsonDictionary. A null dictionary leaves all fields at their C# defaults.
 */
using System;

namespace Quavibex.Models
{
    public class GiftGetCampaign
    {
        public Int64 boostTrustExp;
        public Int64 boostLightPoint;
        public Int64 boostDarkPoint;
        public bool targetTribe1;
        public bool targetTribe2;
        public bool targetTribe3;
        public string expireDate;

        public GiftGetCampaign(JsonDictionary jsonDictionary)
        {
            if (jsonDictionary == null)
            {
                return;
            }
            
            boostTrustExp = jsonDictionary.GetValue("boost_trust_exp", (Int64) 0);
            boostLightPoint = jsonDictionary.GetValue("boost_light_point", (Int64) 0);
            boostDarkPoint = jsonDictionary.GetValue("boost_dark_point", (Int64) 0);
            // Each tribe flag defaults to false on its own. expireDate is kept as the raw string
            // and is not parsed.
            targetTribe1 = jsonDictionary.GetValue("target_tribe_1", false);
            targetTribe2 = jsonDictionary.GetValue("target_tribe_2", false);
            targetTribe3 = jsonDictionary.GetValue("target_tribe_3", false);
            expireDate = jsonDictionary.GetValue("expire_date", string.Empty);
        }
    }
}
