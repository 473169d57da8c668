/*
 * Plays the battle's turns in order. Each update advances the active commands and removes finished
 * ones; when all commands that were active have triggered, the next command loads, and pending
 * pauses go first. A queued CommandTurn waits while its targets are mid-motion (or, for a turn
 * with no unit, while any unit is), or while an unfinished current turn shares its side and slot.
 * The set triggers once the queue is empty or holds only death-animation turns, and finishes when
 * nothing is active.
 */
using System;
using System.Collections.Generic;
using Quavibex.Battle;
using Quavibex.Battle.InnerCommands;

namespace Quavibex.Battle.Commands
{
	public class CommandTurns : Command
	{
		private List<Command> m_commands = new List<Command>();

		private List<Command> m_activeCommands = new List<Command>();

		private List<Command> m_pauseCommands = new List<Command>();

		private Command m_currentCommand;

		public int currentTurn { get; private set; }

		public int turnCount
		{
			get
			{
				// After dispose the list is null, so turnCount reads 0.
				return (m_commands != null) ? m_commands.Count : 0;
			}
		}

		public bool isActivateBattle { get; private set; }

		public bool isPause { get; private set; }

		public CommandTurns(JsonDictionary raw, JsonCollection stopTurns = null)
			: base(raw)
		{
		}

		protected override void OnDispose()
		{
			m_commands.Clear();
			m_commands = null;
			m_activeCommands.Clear();
			m_activeCommands = null;
			m_pauseCommands.Clear();
			m_pauseCommands = null;
			m_currentCommand = null;
		}

		protected override void OnUpdate()
		{
			int remain = m_activeCommands.Count;
			m_activeCommands.RemoveAll(delegate(Command i)
			{
				i.Update();
				if (i.isTriggered)
				{
					remain--;
				}
				if (i.isFinished)
				{
					i.Dispose();
					return true;
				}
				return false;
			});
			if (remain == 0)
			{
				LoadActiveCommand();
				if (m_commands.Count == 0 || m_commands.TrueForAll(delegate(Command i)
				{
					CommandTurn commandTurn = i as CommandTurn;
					return commandTurn != null && commandTurn.isDeathAnimation;
				}))
				{
					Trigger();
					if (m_activeCommands.Count == 0)
					{
						Finish();
					}
				}
			}
		}

		private void LoadActiveCommand()
		{
			Command command = null;
			if (m_pauseCommands.Count > 0)
			{
				// isPause stays true until Resume clears it.
				isPause = true;
				command = m_pauseCommands.Shift();
			}
			else
			{
				if (m_commands.Count <= 0 || !ValidateNextCommand(m_commands[0]))
				{
					return;
				}
				command = m_commands.Shift();
			}
			m_currentCommand = command;
			m_activeCommands.Add(command);
			command.Update();
			if (command.isTriggered)
			{
				LoadActiveCommand();
			}
			// This runs after the recursive load, so currentTurn ends on the last command loaded,
			// provided that command is a CommandTurn.
			ActivateBattledProcessing();
		}

		private void ActivateBattledProcessing()
		{
			CommandTurn commandTurn = m_currentCommand as CommandTurn;
			if (commandTurn != null)
			{
				isActivateBattle = true;
				currentTurn = commandTurn.index;
			}
		}

		private bool ValidateNextCommand(Command nextCommand)
		{
			CommandTurn commandTurn = nextCommand as CommandTurn;
			if (commandTurn == null)
			{
				return true;
			}
			if (!ValidateTargets(commandTurn))
			{
				return false;
			}
			if (!ValidateTarget(commandTurn))
			{
				return false;
			}
			return true;
		}

		private bool ValidateTargets(CommandTurn nextCommandTurn)
		{
			int[] targets = nextCommandTurn.targets;
			if (targets == null)
			{
				return true;
			}
			BattleUnit[] array = engine.UnitManager.GetAll();
			// The turn waits while any target has a card id above 0, is alive, and plays a motion
			// other than idle or death, such as an attack motion.
			return !Array.Exists(targets, delegate(int i)
			{
				BattleUnit battleUnit = array[i];
				return battleUnit.cardId > 0L && !battleUnit.isDeath && battleUnit.currentMotion != "idle" && battleUnit.currentMotion != "death";
			});
		}

		private bool ValidateTarget(CommandTurn nextCommandTurn)
		{
			int charaId = nextCommandTurn.charaId;
			BattleUnit[] array = engine.UnitManager.GetAll();
			// A turn with no unit waits until no living unit with a card anywhere is mid-motion.
			if (charaId == -1)
			{
				return !Array.Exists(array, (BattleUnit i) => i.cardId > 0 && !i.isDeath && i.currentMotion != "idle" && i.currentMotion != "death");
			}
			CommandTurn commandTurn = m_currentCommand as CommandTurn;
			if (commandTurn != null && commandTurn.charaId > -1)
			{
				BattleUnit battleUnit = array[commandTurn.charaId];
				BattleUnit battleUnit2 = array[charaId];
				// A unit in the same side and slot as the current turn's unit cannot start its
				// turn until that turn has finished.
				if (battleUnit.side == battleUnit2.side && battleUnit.slot == battleUnit2.slot && !commandTurn.isFinished)
				{
					return false;
				}
			}
			return true;
		}

		public void Entry(Command command)
		{
			m_commands.Add(command);
		}

		public void Pause(Action onPaused = null)
		{
			// The pause is only queued here; it runs the next time a command is loaded, ahead of
			// queued turns.
			m_pauseCommands.Add(new CommandPause(onPaused));
		}

		public void Resume()
		{
			// The current command must be the loaded CommandPause; Resume finishes it and clears
			// isPause.
			isPause = false;
			((CommandPause)m_currentCommand).Finish();
		}

		public Command Find(Predicate<Command> match)
		{
			return Find(m_activeCommands, match);
		}
	}
}
