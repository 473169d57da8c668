namespace Quavibex
{
	/// <summary>
	/// マスターデータのテーブルの基底クラス
	/// </summary>
	public abstract class Query
	{
	}
}
