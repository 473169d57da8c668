/*
 * Groups the player's facilities, each built in the constructor from its keyed sub-dictionary;
 * Initialize is empty because the constructor body does the parsing.
 */
namespace Quavibex.Models
{
    public class FacilityInfo : Model
    {
        public FacilityBuilding strategy;
        public FacilitySmithy smithy;
        public FacilityGarden garden;
        public FacilityPavilion pavilion;
        public FacilityStorage storage;

        /// <summary>
        /// 未実装のダミー
        /// </summary>
        public FacilityBuilding worship;
        public FacilityBuilding history;

        public FacilityInfo(JsonDictionary raw) : base(raw)
        {
            // Each facility is created as its own subclass only when its key is present; otherwise
            // the field is null.
            strategy = raw.GetObject("strategy") != null ? new FacilityBuilding((JsonDictionary)raw.GetObject("strategy")) : null;
            smithy = raw.GetObject("smithy") != null ? new FacilitySmithy((JsonDictionary)raw.GetObject("smithy")) : null;
            garden = raw.GetObject("garden") != null ? new FacilityGarden((JsonDictionary)raw.GetObject("garden")) : null;
            pavilion = raw.GetObject("pavilion") != null ? new FacilityPavilion((JsonDictionary)raw.GetObject("pavilion")) : null;
            storage = raw.GetObject("storage") != null ? new FacilityStorage((JsonDictionary)raw.GetObject("storage")) : null;
            // worship and history are always non-null: each is built from an empty dictionary and
            // then given a fixed id.
            worship = new FacilityBuilding(new JsonDictionary(null));
            worship.buildingId = "worship";
            history = new FacilityBuilding(new JsonDictionary(null));
            history.buildingId = "history";
        }

        protected override void Initialize(JsonDictionary raw)
        {
        }
    }
}
