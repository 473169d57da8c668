/*
 * Stores master-data rows of one model type. It appends rows built by ModelHelper from a JSON
 * collection, or from a single JSON dictionary wrapped as a one-item collection.
 */
using System.Collections.Generic;
using Quavibex.Models;

namespace Quavibex.Queries
{
	/// <summary>
	/// モデルの行を持つマスターデータのテーブル
	/// </summary>
	public class Query<T> : Query where T : Model
	{
		public List<T> rows = new List<T>();

		public void Insert(JsonCollection raws)
		{
			rows.AddRange(ModelHelper.GetList<T>(raws));
		}

		public void Insert(JsonDictionary raw)
		{
			rows.AddRange(ModelHelper.GetList<T>(new JsonCollection(new object[] { raw })));
		}
	}
}
