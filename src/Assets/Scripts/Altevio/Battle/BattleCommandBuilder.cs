/*
 * Turns a JSON command tree from the battle data into a tree of Command objects by switching on
 * each node's "command_type" and calling Build again for child nodes, so the nesting of the result
 * follows the nesting of the JSON. Container types ("commands", "chain", "turn", "turns") recurse,
 * "recovery" and "damage" hand the node to dedicated builders, and any other type is resolved by
 * reflection in CommandBuilder. While building "turns", it also checks the "right"-side units
 * after each turn. For each unit newly flagged to play its death animation, it appends an extra
 * turn that holds a KO cut-in. A CommandWait is returned whenever no command could be made.
 */
using System.Collections;
using System.Collections.Generic;

namespace Quavibex.Battle
{
    using Quavibex.Battle.Commands;
    using Quavibex.Battle.InnerCommands;

    public class BattleCommandBuilder : CommandBuilder
    {
        static Dictionary<string, int> all;

        public BattleCommandBuilder() : base() { }

        /// <summary>
        /// The base-class entry point builds with no stop-turn list, so a "turns" node reached this
        /// way passes null on to CommandTurns.
        /// </summary>
        public override Command Build(JsonDictionary raw)
        {
            return Build(raw, null);
        }

        /// <summary>
        /// JSONからバトル用のコマンドを生成します。
        /// </summary>
        /// <param name="raw">JSONオブジェクト(JsonDictionary)</param>
        public Command Build(JsonDictionary raw, JsonCollection stopTurns)
        {
            Command command = null;

            switch (raw["command_type"].ToString())
            {
                case "commands":
                    command = this.CreateCommands(raw);
                    break;
                case "chain":
                    var commandChain = new CommandChain(raw);

                    if (raw.ContainsKey("children"))
                    {
                        var children = (JsonCollection)raw["children"];
                        // Each child goes through the one-argument overload, so a "turns" node
                        // nested in a chain gets no stop-turn list either.
                        children.ForEach(child => commandChain.Entry(Build((JsonDictionary)child)));
                    }

                    command = commandChain;
                    break;
                case "turn":
                    var commandTurn = new CommandTurn(raw);

                    // before_command and command are added with Entry in that order, and
                    // after_command is registered separately through EntryAfterCommand. A key that
                    // is absent or null is simply skipped.
                    if (raw.ContainsKey("before_command") && raw["before_command"] != null)
                    {
                        commandTurn.Entry(Build((JsonDictionary)raw["before_command"]));
                    }

                    if (raw.ContainsKey("command") && raw["command"] != null)
                    {
                        commandTurn.Entry(Build((JsonDictionary)raw["command"]));
                    }

                    if (raw.ContainsKey("after_command") && raw["after_command"] != null)
                    {
                        commandTurn.EntryAfterCommand(Build((JsonDictionary)raw["after_command"]));
                    }

                    command = commandTurn;
                    break;
                case "turns":
                    // The unit array is read once. IndexOf on this same array supplies the "chara"
                    // value written into each cut-in turn.
                    var units = engine.UnitManager.GetAll("right");
                    var commandTurns = new CommandTurns(raw, stopTurns);
                    var turnChildren = (JsonCollection)raw["children"];

                    turnChildren.ForEach(child =>
                    {
                        // Building the turn builds its "damage" children through
                        // CommandDamage.Build, which can set playDeathAnimation on a unit, so the
                        // scan for dead units has to run after this call.
                        var turn = Build((JsonDictionary)child) as CommandTurn;

                        commandTurns.Entry(turn);

                        // playedDeathAnimation marks units that already got a cut-in, so each unit
                        // gets at most one cut-in turn across all the turns built here.
                        var deads = System.Array.FindAll(units, unit => unit.playDeathAnimation && !unit.playedDeathAnimation);

                        System.Array.ForEach(deads, unit =>
                        {
                            unit.playedDeathAnimation = true;

                            var hash = new Hashtable();
                            hash.Add("chara", System.Array.IndexOf(units, unit));
                            hash.Add("index", turn.index);
                            // The cut-in turn reuses the index of the turn just built, and both
                            // are flagged isDeathAnimation. It is entered right after that turn.
                            var deathCutinTurn = new CommandTurn(hash.ToJson());

                            turn.isDeathAnimation = deathCutinTurn.isDeathAnimation = true;
                            deathCutinTurn.Entry(new CommandDeathCutin(unit.cardId));
                            commandTurns.Entry(deathCutinTurn);
                        });
                    });

                    command = commandTurns;
                    break;
                case "recovery":
                    command = new RecoveryCommands(raw);
                    break;
                case "damage":
                    command = CommandDamage.Build(raw);
                    break;
                default:
                    // Unlisted types become a class name from this prefix plus the title-cased
                    // type, for example "Quavibex.Battle.Commands.CommandWait" for "wait".
                    command = this.CreateCommand("Quavibex.Battle.Commands.Command", raw);
                    break;
            }

            // コマンドが生成されなかった時は空のコマンドを作る
            if (command == null)
            {
                // This catches CreateCommand returning null, which happens when no type matches
                // the name or the created object is not a Command.
                command = new CommandWait(raw);
            }

            return command;
        }
    }
}
