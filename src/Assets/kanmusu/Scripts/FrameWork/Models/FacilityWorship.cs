/*
 * Same as FacilityBuilding, adding only a constructor that forwards raw data.
 */
namespace Quavibex.Models
{
    public class FacilityWorship : FacilityBuilding
    {
        public FacilityWorship(JsonDictionary raw) : base(raw)
        {       
        }
    }
}
