/*
 * Holds one active-skill type entry, a numeric code with its name, from a JSON dictionary.
 */
namespace Quavibex.Models
{
  public class ActiveSkillType : Model
  {
    public int activeSkillType;
    public string activeSkillTypeName;

    public ActiveSkillType(JsonDictionary raw) : base(raw)
    {
    }

    /// <summary>
    /// Reads both keys by direct index and cast, without any fallback value.
    /// </summary>
    protected override void Initialize(JsonDictionary raw)
    {
      activeSkillType = (int)raw["active_skill_type"];
      activeSkillTypeName = (string)raw["active_skill_type_name"];
    }
  }
}
