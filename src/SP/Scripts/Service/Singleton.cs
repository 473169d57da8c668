/*
 * Creates one T lazily, through its parameterless constructor, on the first Instance access, then
 * keeps returning it.
 */
namespace Quavibex
{
	/// <summary>
	/// 一つだけ存在するクラス
	/// </summary>
	public class Singleton<T> where T : class, new()
	{
		private static T instance;

		public static T Instance
		{
			get {
				if (instance == null) {
					instance = new T();
				}
				return instance;
			}
		}
	}
}
