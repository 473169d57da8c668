/*
 * Quest part model whose Initialize reads only id and name; QuestInfo.SetPartParam later fills
 * isNew, isOpen and rank.
 */
using Quavibex.Models;

// パートクラス.
namespace Quavibex.Models
{
	public class QuestPart : Model
	{
		public string partId;
		
		public bool isNew;

		public int rank;

		public bool isOpen;

		public string partName;

		// コンストラクタ.
		public QuestPart(JsonDictionary raw) : base(raw){ }
		
		protected override void Initialize (JsonDictionary raw)
		{
			partId = raw.GetValue ("part_id", string.Empty);
			partName = raw.GetValue ("part_name", string.Empty);
		}
	}
}
