/*
 * Adds one rule to Command: a frame count of zero finishes the command during construction.
 */
using Quavibex.Battle;

namespace Quavibex.Battle.Commands
{
	public class CommandWait : Command
	{
		public CommandWait(JsonDictionary raw)
			: base(raw)
		{
			if (m_frameMax == 0f)
			{
				Finish();
			}
		}
	}
}
