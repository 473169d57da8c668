/*
 * Keeps a queue of entered children and a list of running ones. Each update advances every running
 * child and disposes and drops the finished ones, and Find searches only the running list. The
 * chain also triggers itself when its own frame completes, and OnDispose empties and nulls both
 * lists.
 */
using System;
using System.Collections.Generic;
using Quavibex.Battle;

namespace Quavibex.Battle.Commands
{
	/// <summary>
	/// 子コマンドを登録順に実行する。前のコマンドがトリガーされたら次のコマンドを始め、
	/// 全部トリガーされたら自分もトリガーし、全部終わったら終わる。
	/// </summary>
	public class CommandChain : Command
	{
		private List<Command> m_commands = new List<Command>();

		private List<Command> m_activeCommands = new List<Command>();

		private Command m_activeCommand;

		public CommandChain(JsonDictionary raw)
			: base(raw)
		{
		}

		protected override void OnDispose()
		{
			m_commands.Clear();
			m_commands = null;
			m_activeCommands.Clear();
			m_activeCommands = null;
			m_activeCommand = null;
		}

		protected override void OnInitialize()
		{
			LoadActiveCommand();
		}

		protected override void OnUpdate()
		{
			m_activeCommands.RemoveAll(delegate(Command i)
			{
				i.Update();
				if (i.isFinished)
				{
					i.Dispose();
					return true;
				}
				return false;
			});
			if (m_activeCommand == null || m_activeCommand.isTriggered)
			{
				LoadActiveCommand();
			}
		}

		protected override void OnCompleteFrame()
		{
			Trigger();
		}

		public void Entry(Command command)
		{
			m_commands.Add(command);
		}

		public Command Find(Predicate<Command> match)
		{
			return Find(m_activeCommands, match);
		}

		private void LoadActiveCommand()
		{
			// With nothing left to start, the chain triggers and calls Done but finishes only once
			// no child is still running; later updates keep coming back here until then.
			if (m_commands.Count == 0)
			{
				Trigger();
				Done();
				if (m_activeCommands.Count == 0)
				{
					Finish();
				}
				return;
			}
			Command command = m_commands.Shift();
			m_activeCommand = command;
			m_activeCommands.Add(command);
			// Updating the new child at once lets a child that triggers immediately pull in the
			// next one recursively within the same call.
			command.Update();
			if (command.isTriggered)
			{
				LoadActiveCommand();
			}
		}
	}
}
