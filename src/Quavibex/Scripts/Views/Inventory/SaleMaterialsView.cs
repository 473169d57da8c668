/*
 * Sale confirmation with a choice of count; the command and price display come from
 * SaleMaterialView.
 */
namespace Quavibex
{
    /// <summary>
    /// インベントリ 素材売却確認(個数選択)
    /// </summary>
    public class SaleMaterialsView : SaleMaterialView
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
