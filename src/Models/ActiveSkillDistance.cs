/*
 * Holds one active-skill distance entry, a numeric type code with its display name, filled from a
 * JSON dictionary.
 */
namespace Quavibex.Models
{
  public class ActiveSkillDistance : Model
  {
    public int activeSkillDistanceType;
    public string activeSkillDistanceName;

    public ActiveSkillDistance(JsonDictionary raw) : base(raw)
    {
    }

    /// <summary>
    /// Both keys are read by direct index and cast, with no fallback value, unlike the GetValue
    /// reads in most other models.
    /// </summary>
    protected override void Initialize(JsonDictionary raw)
    {
      activeSkillDistanceType = (int)raw["active_skill_distance_type"];
      activeSkillDistanceName = (string)raw["active_skill_distance_name"];
    }
  }
}
