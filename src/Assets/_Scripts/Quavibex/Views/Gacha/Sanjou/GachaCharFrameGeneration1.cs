/*
 * Card frame whose two setup hooks are empty, so it shows only the name, icon and selection state
 * set by GachaCharFrameBase.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// ガチャ結果の武将表示のベース
    /// </summary>
    public class GachaCharFrameGeneration1 : GachaCharFrameBase
    {
        public override void Initialized()
        {
        }

        public override void SetUpSub()
        {
        }
    }
}
