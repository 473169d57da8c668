/*
 * Builds a battle unit from JSON by creating its model, updating the UI panel picked for that
 * model, instantiating the unit prefab into the engine's world and wrapping the three in a
 * BattleUnit. A model whose jobId equals 209 also gets a sub-board instance parented under the
 * board, keeping its local transform.
 */
using UnityEngine;

namespace Quavibex.Battle
{
    public class UnitFactory
    {
        public static BattleUnit CreateUnit(JsonDictionary raw)
        {
            var engine = BattleEngine.Instance;

            var unitModel = new Quavibex.Models.Unit(raw);

            var panel = engine.BattleUI.GetPanel(unitModel);
            panel.UpdateState(unitModel);

            var board = Object.Instantiate(engine.Resources.unitPrefab);
            engine.AddWorld(board);

            if(unitModel.jobId == 209)
            {
                var subObj = Object.Instantiate(engine.Resources.subBoardPrefab);
                subObj.transform.SetParent(board.transform, false);
            }

            return new BattleUnit(unitModel, panel, board);
        }
    }
}
