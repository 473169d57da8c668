/*
 * Holds one active-skill range entry, a numeric type code with its name, filled from a JSON
 * dictionary.
 */
namespace Quavibex.Models
{
  public class ActiveSkillsRange : Model
  {
    public int activeSkillRangeType;
    public string activeSkillRangeName;

    public ActiveSkillsRange(JsonDictionary raw) : base(raw)
    {
    }

    /// <summary>
    /// Reads both keys by direct index and cast, with no fallback as GetValue would give.
    /// </summary>
    protected override void Initialize(JsonDictionary raw)
    {
      activeSkillRangeType = (int)raw["active_skill_range_type"];
      activeSkillRangeName = (string)raw["active_skill_range_name"];
    }
  }
}
