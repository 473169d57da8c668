/*
 * Static factories for tutorial, draw, soul-recovery, planting and production RPC commands, each
 * forwarding its own reflected MethodBase and arguments to the plain or Retryable generator
 * inherited from Command. No state is held, and GetNeedMagic is the one factory whose arguments
 * depend on an input value.
 */
using System.Reflection;

namespace Quavibex.Commands
{
	public class Tutorial : Command
	{
		public static RpcCommand Enter(int tutorial_id, string client_type)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), tutorial_id, client_type);
		}

		public static RpcCommand Complete(int tutorial_id)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), tutorial_id);
		}

		public static RpcCommand SetFirstTutorialProgress(int stage_id)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), stage_id);
		}

		/// <summary>
		/// Unlike Quest.QuestBetFullRecovery, this takes no need_magic and sends only the
		/// MethodBase.
		/// </summary>
		public static RpcCommand QuestBetFullRecovery()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand DrawTutorial_1(long card_id_1, long card_id_2)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), card_id_1, card_id_2);
		}

		public static RpcCommand DrawTutorial_2(long card_id_1, long card_id_2)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), card_id_1, card_id_2);
		}

		public static RpcCommand DecideTutorial_2()
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand GetDischargeList()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand GetNeedMagic(long itemId = 0L)
		{
			// An itemId of 0 selects the call with no arguments, so GetNeedMagic() and
			// GetNeedMagic(0) both send only the MethodBase, while GetNeedMagic(42) sends the
			// MethodBase plus 42; an item id of 0 itself cannot be forwarded.
			return itemId == 0L ? GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod()) : GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), itemId);
		}

		public static RpcCommand EstimateTimeResource(int card_level, int bed_level, int soul, int max_soul)
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod(), card_level, bed_level, soul, max_soul);
		}

		/// <summary>
		/// room_numberlong is an int; assumed_resource is typed object and passed through as is, so
		/// the caller decides its shape.
		/// </summary>
		public static RpcCommand StartSoulRecovery(int room_numberlong, string card_seq_id_1, string card_seq_id_2, object assumed_resource)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), room_numberlong, card_seq_id_1, card_seq_id_2, assumed_resource);
		}

		public static RpcCommand SkipWaitSoulRecovery(int room_number, int need_magic)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), room_number, need_magic);
		}

		public static RpcCommand GetSeeds()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// assumed_resource is again an untyped object passed straight through with the seedbed
		/// number and seed id.
		/// </summary>
		public static RpcCommand StartPlant(int seedbed_number, string seed_id, object assumed_resource)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), seedbed_number, seed_id, assumed_resource);
		}

		public static RpcCommand SkipWaitPlant(int seedbed_number, int need_magic)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), seedbed_number, need_magic);
		}

		public static RpcCommand Harvest(int seedbed_number)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), seedbed_number);
		}

		public static RpcCommand GetAllRecipes()
		{
			return GenerateCommandAutoRetryable(MethodBase.GetCurrentMethod());
		}

		public static RpcCommand Produce(string product_id)
		{
			return GenerateCommandAuto(MethodBase.GetCurrentMethod(), product_id);
		}
	}
}
