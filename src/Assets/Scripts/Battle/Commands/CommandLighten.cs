/*
 * Fades the battle overlay toward white, to the 'value' entry, over the command's frame count
 * divided by 30.
 */
using Quavibex.Battle;

namespace Quavibex.Battle.Commands
{
	public class CommandLighten : Command
	{
		private readonly float m_value;

		public CommandLighten(JsonDictionary raw)
			: base(raw)
		{
			m_value = (float)raw["value"];
		}

		protected override void OnInitialize()
		{
			engine.Overlay.FadeTo(m_value, m_frameMax / 30f, UnityEngine.Color.white);
		}
	}
}
