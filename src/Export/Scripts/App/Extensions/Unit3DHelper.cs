/*
 * For each card, queues the sprite-sheet loads for its idle animation on the given
 * CoroutineUnifier. There is one load for the body and one per default equipment layer, each with
 * its own weapon directory.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quavibex.Models;

namespace Quavibex
{
    public class Unit3DHelper : MonoBehaviour
    {
        public Unit3DHelper()
        {
        }

        // WorldMap3D,ResultView3D用の3Dユニット読み込みヘルパー
        public static void LoadUnifier(CoroutineUnifier unifier, List<Card> cards, int isFront = 1)
        {
            // An isFront of 0 selects "right"; any other value, including the default 1, selects
            // "left".
            var isleft = isFront == 0 ? "right" : "left";

            // 共通アニメ：idle(待機)
            var anmname = "idle";

            for (int cnt = 0; cnt < cards.Count; cnt++)
            {
                var card = cards[cnt];

                // 3Dユニットファイル名(ex:emthi_mnori_a_none_144_0)
                var threeDUnitsName = Quavibex.Battle.MotionHelper.GetDir(card.cardId, card.jobRank, card.jobType, isleft);

                // 体：Idle情報を追加
                unifier.Add(SpriteSheetService.Instance.LoadSpriteSheet(threeDUnitsName, anmname));

                // モブ
                var cardId_MOB = long.Parse(CardHelper.ConvertGeneration1Image3dMotion(card.cardId).ToString().Substring(0, 3));

                // 装備(体がデフォルト)
                var layers = Quavibex.Battle.MotionHelper.GetDefaultLayers(card.cardId, cardId_MOB, card.jobRank, card.jobType, card.gender, isleft);
                // Each layer is loaded with the same idle animation as the body, using the
                // directory derived from the card's weaponImageId for that layer.
                for (int i = 0; i < layers.Count; i++)
                {
                    var layer = layers[i].layer;
                    var weaponDir = Quavibex.Battle.MotionHelper.GetWeaponDir(card.cardId, cardId_MOB, card.jobRank, card.jobType, card.gender, card.weaponImageId, isleft, layer);
                    unifier.Add(SpriteSheetService.Instance.LoadSpriteSheet(weaponDir, anmname, layer, string.Empty));
                }
            }
        }
    }
}
