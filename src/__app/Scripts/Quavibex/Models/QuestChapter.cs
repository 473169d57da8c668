/*
 * Reads a quest chapter's id, part id and name from JSON, each falling back to an empty string
 * when absent.
 */
namespace Quavibex.Models
{
	public class QuestChapter : Model
	{
		public string chapterId;
		public string partId;
		public int rank;
		public bool isNew;
		public bool isOpen;
		public string chapterName;

		public QuestChapter(JsonDictionary raw) : base(raw) {}

		protected override void Initialize(JsonDictionary raw)
		{
			chapterId = raw.GetValue("chapter_id", string.Empty);
			partId = raw.GetValue("part_id", string.Empty);
			chapterName = raw.GetValue("chapter_name", string.Empty);
		}

	}
}
