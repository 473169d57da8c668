namespace Quavibex
{
	/// <summary>
	/// インベントリ 産魂使用確認
	/// </summary>
	public class UseBoosterView : UseSupplyView
	{
		public new class Context : ItemConfirmView.Context
		{
		}
	}
}
