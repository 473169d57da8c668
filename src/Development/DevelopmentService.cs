using UnityEngine;

namespace Quavibex.Development
{
	/// <summary>
	/// 開発ビルドのチェッカーツール(WebGL)とページのJavaScriptを繋ぐ
	/// 呼び出しは Application.ExternalCall、ページからはチェッカーの View に SendMessage で届く
	/// </summary>
	public class DevelopmentService : SingletonComponent<DevelopmentService>
	{
		/// <summary>
		/// ページの関数を呼ぶ (onAppReady, onNextCommand, GetCards ...)
		/// </summary>
		public void ExternalCall(string functionName, params object[] args)
		{
			Application.ExternalCall(functionName, args);
		}
	}
}
