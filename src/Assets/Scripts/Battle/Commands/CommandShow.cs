/*
 * Adds nothing beyond passing its data to the Command base.
 */
using Quavibex.Battle;

namespace Quavibex.Battle.Commands
{
	public class CommandShow : Command
	{
		public CommandShow(JsonDictionary raw)
			: base(raw)
		{
		}
	}
}
