namespace Quavibex.Configs
{
	/// <summary>
	/// 設定の基底クラス
	/// </summary>
	public class Config
	{
	}
}
