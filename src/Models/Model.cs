/*
 * Models built from JSON: the raw constructor passes the dictionary to the subclass's Initialize.
 */
namespace Quavibex.Models
{
	/// <summary>
	/// サーバーから受け取ったデータのモデルの基底クラス
	/// </summary>
	public abstract partial class Model
	{
		protected Model()
		{
		}

		protected Model(JsonDictionary raw)
		{
			Initialize(raw);
		}

		protected abstract void Initialize(JsonDictionary raw);
	}
}
