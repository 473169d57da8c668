/*
 * Builds mission RPC commands: two parameterless queries through the retryable builder, and a
 * confirm request that forwards a list of mission ids.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Quavibex.Commands
{
	public class Mission : Command
	{
		/// <summary>
		/// ミッションの達成数及び新着数を取得
		/// </summary>
		public static RpcCommand GetAttainsCount()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// ミッションに対して最新の達成状況の更新が可能か確認し、更新があれば更新します
		/// ログイン時に一度必ず呼んでください。
		/// </summary>
		public static RpcCommand Update()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// ミッションの報酬の未確認状態を解除する
		/// </summary>
		/// <param name="missionIds">ミッションIDの一覧</param>
		public static RpcCommand Confirm(List<long> missionIds)
		{
			// The missionIds list is passed as one argument without checks for null, empty or
			// duplicate ids.
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), missionIds);
		}
	}
}
