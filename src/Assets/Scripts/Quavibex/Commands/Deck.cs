/*
 * RPC command factories for decks, each passing its own MethodInfo and arguments to a Command
 * generator. Get alone uses GenerateCommandAutoSingleArgsRetryable with an ArrayList, and the
 * others pass object arrays or nothing. SetLeader has two overloads, taking slot as long or as
 * int. Because each overload passes its own MethodInfo, the overload the compiler picks at the
 * call site decides which one is handed on.
 */
using System.Collections;
using System.Reflection;

using UnityEngine;

namespace Quavibex.Commands
{
    public class Deck:Command
    {
        public Deck() {
        }

        public static RpcCommand Get(int deck_index)
        {
            // The index goes in an ArrayList for the single-argument generator rather than in an
            // object array.
            return Command.GenerateCommandAutoSingleArgsRetryable(MethodInfo.GetCurrentMethod(), new ArrayList{deck_index});
        }

        public static RpcCommand GetAll()
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod());
        }

        public static RpcCommand GetSecretary()
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod());
        }

        public static RpcCommand SetLeader(int deck_index, long slot)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{deck_index, slot});
        }

        public static RpcCommand SetSecretary(int deck_index, string strategy_id)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{deck_index, strategy_id});
        }

        public static RpcCommand SetSlot(int deck_index, int slot, long card_seq_id)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{deck_index, slot, card_seq_id});
        }

        public static RpcCommand UnsetSlot(int deck_index, int slot)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{deck_index, slot});
        }

        public static RpcCommand UnsetAll(int deck_index)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{deck_index});
        }

        public static RpcCommand SetLeader(int deck_index, int slot)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{deck_index, slot});
        }

        /// <summary>
        /// Arguments are sent as source deck and slot, then target deck and slot.
        /// </summary>
        public static RpcCommand MoveBetweenDecks(int from_deck_index, int from_slot, int to_deck_index, int to_slot)
        {
            return Command.GenerateCommandAuto(MethodInfo.GetCurrentMethod(), new object[]{from_deck_index, from_slot, to_deck_index, to_slot});
        }

        /// <summary>
        /// strategy_id is an int here but a string in SetSecretary.
        /// </summary>
        public static RpcCommand SetStrategy(int deck_index, int strategy_id)
        {
            return Command.GenerateCommandAutoRetryable(MethodInfo.GetCurrentMethod(), new object[]{deck_index, strategy_id});
        }
    }
}
