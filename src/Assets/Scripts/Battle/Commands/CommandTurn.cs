/*
 * Runs one turn's sub-commands as a queue and loads the next as soon as the current one triggers,
 * so several can be active at once until each finishes. Commands entered with EntryAfterCommand
 * join the queue only after all earlier ones have finished. On finish the turn adds vitality to
 * the engine and sends a living unit that is not idle or in its death motion to its idle action.
 */
using System.Collections.Generic;
using Quavibex.Battle;
using UnityEngine;

namespace Quavibex.Battle.Commands
{
	public class CommandTurn : Command
	{
		public readonly int charaId;

		public readonly int[] targets;

		public readonly int index;

		public readonly int vitality;

		private readonly long skillId;

		private List<Command> commands = new List<Command>();

		private List<Command> afterCommands = new List<Command>();

		private List<Command> activeCommands = new List<Command>();

		private Command activeCommand;

		public bool isDeathAnimation { get; set; }

		/// <summary>
		/// A chara of -1 or lower means the turn has no acting unit.
		/// </summary>
		private bool hasUnit
		{
			get
			{
				return charaId > -1;
			}
		}

		public CommandTurn(JsonDictionary raw)
			: base(raw)
		{
			charaId = (int)raw["chara"];
			index = (raw.ContainsKey("index") ? ((int)raw["index"]) : (-1));
			targets = (raw.ContainsKey("targets") ? ((JsonCollection)raw["targets"]).ConvertAll((JsonObject i) => (int)i).ToArray() : null);
			if (hasUnit)
			{
				BattleUnit battleUnit = engine.UnitManager.Get(charaId);
				if (!raw.ContainsKey("bad_state") || raw["bad_state"] == null)
				{
					// The skill id comes from the data or, failing that, from the unit. It is kept
					// for the skill name effect only if it is above 10000000 and targets exist,
					// and never for bad-state turns.
					long num = (raw.ContainsKey("skill_id") ? ((long)raw["skill_id"]) : battleUnit.skillId);
					if (num > 10000000 && targets != null)
					{
						skillId = num;
					}
				}
			}
			vitality = (raw.ContainsKey("add_vitality") ? ((int)raw["add_vitality"]) : 0);
		}

		protected override void OnDispose()
		{
			commands.Clear();
			commands = null;
			afterCommands.Clear();
			afterCommands = null;
			activeCommands.Clear();
			activeCommands = null;
			activeCommand = null;
		}

		protected override void OnInitialize()
		{
			if (hasUnit)
			{
				BattleUnit battleUnit = engine.UnitManager.Get(charaId);
				battleUnit.offset = Vector2.zero;
				if (skillId > 0)
				{
					SingletonComponent<UIEffectSpawner>.Instance.SpawnActiveSkillNameEffect(skillId, battleUnit.isLeft);
				}
			}
			LoadActiveCommand();
		}

		protected override void OnUpdate()
		{
			activeCommands.RemoveAll(delegate(Command i)
			{
				i.Update();
				if (i.isFinished)
				{
					i.Dispose();
					return true;
				}
				return false;
			});
			if (activeCommand.isTriggered)
			{
				LoadActiveCommand();
			}
		}

		public void Entry(Command command)
		{
			commands.Add(command);
		}

		public void EntryAfterCommand(Command command)
		{
			afterCommands.Add(command);
		}

		public void Interrupt(Command command)
		{
			// An interrupting command goes to the head of the queue, ahead of any command already
			// entered.
			commands.Insert(0, command);
		}

		private void LoadActiveCommand()
		{
			if (!isLoadableNextCommand())
			{
				return;
			}
			Command command = commands.Shift();
			activeCommand = command;
			activeCommands.Add(command);
			command.Update();
			// A command that triggers on its first update lets the next one load in the same
			// frame, recursively.
			if (command.isTriggered)
			{
				LoadActiveCommand();
			}
		}

		private bool isLoadableNextCommand()
		{
			if (commands.Count > 0)
			{
				return true;
			}
			if (afterCommands.Count > 0)
			{
				if (activeCommands.Count == 0)
				{
					commands.AddRange(afterCommands);
					afterCommands.Clear();
					return true;
				}
				return false;
			}
			// Both queues are empty here: the turn triggers, and it finishes once the active list
			// has drained.
			Trigger();
			if (activeCommands.Count == 0)
			{
				Finish();
			}
			return false;
		}

		protected override void OnFinish()
		{
			engine.Vitality += vitality;
			DebugPanel.Log("秘術力:" + engine.Vitality);
			if (hasUnit)
			{
				BattleUnit battleUnit = engine.UnitManager.Get(charaId);
				if (!battleUnit.isDeath && battleUnit.currentMotion != "idle" && battleUnit.currentMotion != "death")
				{
					battleUnit.ResetOffset();
					battleUnit.PlayMotion("idle_action", 0, false);
				}
			}
		}
	}
}
