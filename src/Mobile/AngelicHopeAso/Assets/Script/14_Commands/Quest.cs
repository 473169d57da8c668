/*
 * Static factories that turn quest, battle and scenario-step calls into RpcCommand objects. Each
 * method hands its own reflected MethodBase, from MethodBase.GetCurrentMethod, and its parameters
 * in declared order to one of two generators inherited from Command, so the method's name and
 * parameter list travel with the values. No state is kept: every call builds a fresh command, and
 * whether a method uses the plain or the Retryable generator is fixed per method, not chosen at
 * run time.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	/// <summary>
	/// Renaming a method, or reordering or retyping its parameters, changes the MethodBase and
	/// argument list the generator receives, so such an edit alters the command produced, not just
	/// the C# signature.
	/// </summary>
	public class Quest : Command
	{
		public static RpcCommand AllQuests()
		{
			// GetCurrentMethod must be called inside the factory itself; moving the call into a
			// shared helper would report the helper's MethodBase instead.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand MainQuests()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand DailyQuests()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand EventQuests()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand GetCardQuestCardsAll()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand CardQuests(long card_id)
		{
			// card_id is a long here, while CharacterStages and CharacterEnter take an int
			// card_id; each value is forwarded with the type its signature gives it.
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), card_id);
		}

		public static RpcCommand GetQuestBetStatus()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand GetQuestBetNeedMagic()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// The two recovery calls use GenerateCommandAuto, while GetQuestBetStatus and
		/// GetQuestBetNeedMagic use the Retryable generator; need_magic is forwarded untouched,
		/// with no range check here.
		/// </summary>
		public static RpcCommand QuestBetRecovery(int need_magic)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), need_magic);
		}

		public static RpcCommand QuestBetFullRecovery(int need_magic)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), need_magic);
		}

		public static RpcCommand SpecialChapters()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand SpecialStages(int special_quest_id)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), special_quest_id);
		}

		public static RpcCommand Labyrinths()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand HasCharacters()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand Characters()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand CharacterStages(int card_id)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), card_id);
		}

		/// <summary>
		/// All seven arguments go positionally, so the money, exp and box bet amounts must keep
		/// this order; skip and battle_skip are separate flags and both are sent.
		/// </summary>
		public static RpcCommand MainEnter(long quest_id, int deck_index, bool skip, int money_quest_bet, int exp_quest_bet, int box_quest_bet, bool battle_skip)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), quest_id, deck_index, skip, money_quest_bet, exp_quest_bet, box_quest_bet, battle_skip);
		}

		/// <summary>
		/// Takes a single quest_bed value where MainEnter takes three bet amounts; DailyEnter and
		/// EventEnter share a parameter list and differ only in the MethodBase sent.
		/// </summary>
		public static RpcCommand DailyEnter(long quest_id, int deck_index, bool skip, int quest_bed, bool battle_skip)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), quest_id, deck_index, skip, quest_bed, battle_skip);
		}

		public static RpcCommand EventEnter(long quest_id, int deck_index, bool skip, int quest_bed, bool battle_skip)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), quest_id, deck_index, skip, quest_bed, battle_skip);
		}

		public static RpcCommand CardEnter(long quest_id, int deck_index, bool skip)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), quest_id, deck_index, skip);
		}

		/// <summary>
		/// The compiler fills in skip = false at the call site, so callers that omit it still send
		/// an explicit false to the generator.
		/// </summary>
		public static RpcCommand SpecialEnter(int chapter_id, int stage_id, int deck_index, bool skip = false)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), chapter_id, stage_id, deck_index, skip);
		}

		public static RpcCommand LabyrinthEnter(int labyrinth_id, int deck_index, bool skip = false)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), labyrinth_id, deck_index, skip);
		}

		public static RpcCommand CharacterEnter(int card_id, int stage_id, int deck_index, bool skip)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), card_id, stage_id, deck_index, skip);
		}

		public static RpcCommand HasQuest()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand Battle()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand StartRound()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand EndRound()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand Next()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// Omitted arguments send false for is_red and an empty string for selection_id.
		/// </summary>
		public static RpcCommand NextScenario(int num, bool is_red = false, string selection_id = "")
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), num, is_red, selection_id);
		}

		public static RpcCommand Finish()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand Retry()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand GiveUp()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand Restore()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand PlayerSkill(long slot, int index)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), slot, index);
		}

		public static RpcCommand RecoverVitality(int index)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), index);
		}

		/// <summary>
		/// quest_id is a string here, unlike the long quest_id of the other enter calls.
		/// </summary>
		public static RpcCommand DebugEnter(string quest_id, int deck_index)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), quest_id, deck_index);
		}

		public static RpcCommand TutorialFinish()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}
	}
}
