namespace Quavibex
{
	/// <summary>
	/// ジョブランク
	/// </summary>
	public enum JOB_RANK_TYPE
	{
		BASIS = 1,	// 基礎職
		SENIOR = 2,	// 上級職
	}
}
