/*
 * Plays a voice for a right-side unit's card when initialized, then finishes. Left-side units,
 * declined rule checks and unknown voice types finish during construction. Critical hits use a
 * fixed voice name and always play.
 */
using Quavibex.Battle;

namespace Quavibex.Battle.Commands
{
	public class CommandVoice : Command
	{
		private readonly int cardId;

		private readonly string voiceName;

		public CommandVoice(JsonDictionary raw)
			: base(raw)
		{
			Quavibex.Models.Unit model = engine.UnitManager.Get((int)raw["chara"]).model;
			if (model.side == "left")
			{
				Finish();
				return;
			}
			cardId = (int)model.cardId;
			voiceName = (string)raw["voice_name"];
			bool flag = false;
			if (raw.ContainsKey("voice_type"))
			{
				if ((string)raw["voice_type"] == "miss")
				{
					flag = BattleRules.CanPlayAvoidVoice();
				}
			}
			else if (raw.ContainsKey("critical") && (bool)raw["critical"])
			{
				voiceName = "_10060005";
				flag = true;
			}
			else
			{
				flag = BattleRules.CanPlayAttackVoice();
			}
			if (!flag)
			{
				Finish();
			}
		}

		protected override void OnInitialize()
		{
			engine.Resources.LoadAndPlayVoice(cardId, voiceName);
			Finish();
		}
	}
}
