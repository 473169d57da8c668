/*
 * Plays the named sound when initialized and finishes immediately; its break type is set to
 * BREAKTYPE_NONE.
 */
using Quavibex.Battle;

namespace Quavibex.Battle.Commands
{
	public class CommandSound : Command
	{
		private readonly string soundName;

		public CommandSound(JsonDictionary raw)
			: base(raw)
		{
			m_breakType = BREAKTYPE_NONE;
			soundName = (string)raw["sound_name"];
		}

		protected override void OnInitialize()
		{
			engine.Resources.LoadAndPlaySound(soundName);
			Finish();
		}
	}
}
