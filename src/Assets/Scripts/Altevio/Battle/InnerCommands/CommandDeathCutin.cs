/*
 * Command that spawns the KO effect for a card id through UIEffectSpawner and calls Finish from
 * that spawner's completion callback.
 */
using UnityEngine;

namespace Quavibex.Battle.InnerCommands
{
    public class CommandDeathCutin : Command
    {
        readonly long cardId;

        public CommandDeathCutin(long cardId)
        {
            this.cardId = cardId;
        }

        protected override void OnInitialize()
        {
            var spawner = SingletonComponent<UIEffectSpawner>.Instance;

            spawner.SpawnKOEffect(cardId, () => Finish());
        }
    }
}
