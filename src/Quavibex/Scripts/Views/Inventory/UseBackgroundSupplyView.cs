/*
 * Behaves like UseSupplyView, one item only, but has its own Context type.
 */
namespace Quavibex
{
    /// <summary>
    /// インベントリ 背景絵巻使用確認(使用しても失われない)
    /// </summary>
    public class UseBackgroundSupplyView : UseSupplyView
    {
        public new class Context : ItemConfirmView.Context
        {
        }
    }
}
