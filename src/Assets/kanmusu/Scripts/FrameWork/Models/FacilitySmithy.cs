/*
 * Extends a facility building with recipe lists split by equipment slot; setRecipes parses each
 * Recipe and sorts it by its part code into the weapon, protector or accessory list.
 */
using System.Collections.Generic;

namespace Quavibex.Models
{
    public class FacilitySmithy : FacilityBuilding
    {
        public List<Recipe> weaponRecipes;
        public List<Recipe> protectorRecipes;
        public List<Recipe> accessoryRecipes;

        public FacilitySmithy(JsonDictionary raw) : base(raw)
        {       
        }

        public FacilitySmithy(FacilityBuilding building) : base(building)
        {       
        }

        public void setRecipes(JsonCollection raw)
        {
            // A null raw leaves all three lists as they were, possibly null; otherwise each call
            // rebuilds all three.
            if (raw == null)
            {
                return;
            }
            weaponRecipes = new List<Recipe>();
            protectorRecipes = new List<Recipe>();
            accessoryRecipes = new List<Recipe>();
            raw.ForEach((JsonObject i) =>
            {
                Recipe r = new Recipe(i.dictionary);
                // A part outside the codes 0 to 2 matches no case, so that recipe is dropped.
                switch (r.part)
                {
                    case FacilityBuilding.Constants.TypeEquipmentWeapon:
                        weaponRecipes.Add(r);
                        break;
                    case FacilityBuilding.Constants.TypeEquipmentProtector:
                        protectorRecipes.Add(r);
                        break;
                    case FacilityBuilding.Constants.TypeEquipmentAccessory:
                        accessoryRecipes.Add(r);
                        break;
                }
            });
        }
    }
}
