/*
 * Use confirmation with a choice of count, sending UseSupplyView's use command for the chosen
 * quantity.
 */
namespace Quavibex
{
    /// <summary>
    /// インベントリ 備品使用確認(個数選択)
    /// </summary>
    public class UseSuppliesView : UseSupplyView
    {
        public new class Context : ItemConfirmView.Context
        {
        }

        protected override bool MultipleCount
        {
            get { return true; }
        }
    }
}
