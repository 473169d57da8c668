/*
 * Holds the set of panels and maps a unit to its panel by slot.
 */
using System;
using Quavibex.Models;
using UnityEngine;

namespace Quavibex.Battle
{
    /// <summary>
    /// ステータスパネルの塊 
    /// </summary>
    public class UnitStatusPanels : MonoBehaviour
    {
        [SerializeField]
        UnitStatusPanel[] panels = null;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Reset()
        {
            Array.ForEach(panels, i => i.Reset());
        }

        /// <summary>
        /// モデルからパネル表示へ対応付
        /// </summary>
        public UnitStatusPanel GetPanel(Unit unit)
        {
            // unit.slot is the array index, so a slot outside the serialized array throws
            // IndexOutOfRangeException.
            return panels[unit.slot];
        }
    }
}
