/*
 * Single-item use confirmation: OK sends the item box Use command with the item ID and the count,
 * which stays 1 here.
 */
namespace Quavibex
{
    /// <summary>
    /// インベントリ 備品使用確認(1個)
    /// </summary>
    public class UseSupplyView : ItemConfirmView
    {
        public new class Context : ItemConfirmView.Context
        {
        }

        protected override bool MultipleCount
        {
            get { return false; }
        }

        protected override RpcCommand Command(int itemId, int quantity)
        {
            return Commands.ItemBox.Use(itemId, quantity);
        }
    }
}
