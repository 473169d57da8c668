/*
 * Hover target that pushes its stored item name into a shared tooltip when the pointer enters it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Quavibex
{
    public class TargetItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        //データ
        private string  itemName = string.Empty;

        //ツールチップ
        [SerializeField]
        private TargetTooltip tooltip;

        //マウスが上に乗っているか
        private bool m_bOnMouse  = false;

        /// <summary>
        /// アイテムの情報をセットする
        /// </summary>
        public void SetItem(string itemName)
        {
            this.itemName = itemName;
        }

        /// <summary>
        /// ポインターが上に乗った時の処理
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // The flag ignores repeated enter events until an exit arrives. Exit only resets the
            // flag and leaves the tooltip text as it was.
            if (m_bOnMouse)
            {
                return;
            }

            m_bOnMouse = true;

            // If SetItem has not run yet, the tooltip receives the empty default name.
            tooltip.SetItem(this.itemName);
        }

        /// <summary>
        /// ポインターが離れた時の処理
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!m_bOnMouse)
            {
                return;
            }

            m_bOnMouse = false;
        }
    }
}
