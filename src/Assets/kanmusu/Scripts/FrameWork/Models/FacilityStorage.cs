/*
 * A FacilityBuilding subclass that only forwards raw data to its base constructor.
 */
namespace Quavibex.Models
{
    public class FacilityStorage : FacilityBuilding
    {
        public FacilityStorage(JsonDictionary raw) : base(raw)
        {       
        }
    }
}
