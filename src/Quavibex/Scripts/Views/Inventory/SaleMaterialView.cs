/*
 * Single-item sale confirmation. It sells through the item box, with the item ID in a one-element
 * array, and shows the total price.
 */
namespace Quavibex
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// インベントリ 素材売却確認(1個)
    /// </summary>
    public class SaleMaterialView : ItemConfirmView
    {
        public new class Context : ItemConfirmView.Context
        {
        }

        [SerializeField]
        private Text price = null;

        protected override bool MultipleCount
        {
            get { return false; }
        }

        protected override RpcCommand Command(int itemId, int quantity)
        {
            return Commands.ItemBox.Sale(new int[] { itemId }, quantity);
        }

        protected override void Refresh()
        {
            base.Refresh();
            // Unit price times count, so a price of 120 with a count of 3 shows 360.
            price.text = ((int)Item["price"] * SelectCount).ToString();
        }
    }
}
