/*
 * Command that fades out the unit at the given index and finishes at once. When that unit is on
 * the left side and CardHelper.IsEvil holds for its card, a dead effect is also spawned at its
 * feet.
 */
namespace Quavibex.Battle.InnerCommands
{
    public class CommandErase : Command
    {
        readonly int m_charaIndex;

        public CommandErase(int charaIndex)
        {
            m_charaIndex = charaIndex;
        }

        protected override void OnInitialize()
        {
            var unit = BattleEngine.Instance.UnitManager.Get(m_charaIndex);
            unit.FadeOut();

            if(unit.isLeft && CardHelper.IsEvil(unit.cardId))
            {
                EffectSpawner.Instance.SpawnDeadEffect(unit.footPosition);
            }

            Finish();
        }
    }
}
