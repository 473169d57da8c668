/*
 * Runs its child commands in parallel. Each update advances every child and disposes and removes
 * finished ones; once every child that was listed at the start of the update has triggered, the
 * set triggers and marks itself done, and it finishes when no children remain.
 */
using System;
using System.Collections.Generic;
using Quavibex.Battle;

namespace Quavibex.Battle.Commands
{
	public class CommandSet : Command
	{
		private List<Command> m_activeCommands = new List<Command>();

		public CommandSet(JsonDictionary raw)
			: base(raw)
		{
		}

		protected override void OnDispose()
		{
			m_activeCommands.Clear();
			m_activeCommands = null;
		}

		protected override void OnInitialize()
		{
			m_activeCommands.ForEach(delegate(Command command)
			{
				command.Update();
			});
		}

		protected override void OnUpdate()
		{
			// remain starts at the child count and drops by one per triggered child, so an empty
			// set triggers on its first update.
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
				Trigger();
				Done();
				if (m_activeCommands.Count == 0)
				{
					Finish();
				}
			}
		}

		protected override void OnCompleteFrame()
		{
			Trigger();
		}

		public void Entry(Command command)
		{
			m_activeCommands.Add(command);
		}

		public Command Find(Predicate<Command> match)
		{
			return Find(m_activeCommands, match);
		}
	}
}
