/*
 * Runs the battle's command tree from one root turns command built from JSON. The engine calls
 * Update every frame; finished commands are disposed and dropped, and Update returns false once
 * none remain, which ends the round. Pause requests made while the root is on its final turn are
 * held in stackPauseActions and applied to the next root that Build creates.
 */
using System;
using System.Collections.Generic;

namespace Quavibex.Battle
{
	public class CommandManager
	{
		private List<Command> commands = new List<Command>();
		private List<Action> stackPauseActions = new List<Action>();
		private List<Command> removeCommands = new List<Command>();
		private Quavibex.Battle.Commands.CommandTurns rootCommand;
		public int currentTurnIndex
		{
			get
			{
				return rootCommand.currentTurn + (rootCommand.isActivateBattle ? 1 : 0);
			}
		}
		public bool isFinalTurn
		{
			get{
				return rootCommand.isTriggered;
			}
		}

		public void Dispose()
		{
			Clear();
			rootCommand = null;
			commands = null;
			stackPauseActions.Clear();
			stackPauseActions = null;
		}

		public void Clear()
		{
			commands.RemoveAll(i=>{
				i.Dispose();
				return true;
			});
		}

		public void Build(JsonDictionary command, JsonCollection stopTurns = null)
		{
			BattleCommandBuilder builder = new BattleCommandBuilder();

			rootCommand = (Quavibex.Battle.Commands.CommandTurns)builder.Build(command, stopTurns);
			// Pauses queued by LazyPause during the previous final turn are replayed on the new
			// root before it is registered.
			stackPauseActions.ForEach(i=>{
				rootCommand.Pause(i);
			});
			stackPauseActions.Clear();

			// Old commands are disposed after the new root is built and before it is added, so
			// only the new tree runs.
			Clear();
			Entry(rootCommand);
		}

		private void Entry(Command command)
		{
			commands.Add(command);
		}

		public bool Update()
		{
			removeCommands.Clear();
			// Finished commands are collected first and removed after the loop, so the list is not
			// changed while it is being indexed.
			for(int i=0; i<commands.Count; i++)
			{
				Command command = commands[i];
				command.Update();
				if(command.isFinished)
				{
					command.Dispose();
					removeCommands.Add(command);
				}
			}
			for(int i=0; i<removeCommands.Count; i++)
			{
				commands.Remove(removeCommands[i]);
			}
			return commands.Count > 0;
		}

		public void LazyPause(Action onPaused)
		{
			if(isFinalTurn)
			{
				stackPauseActions.Add(onPaused);
				return;
			}
			rootCommand.Pause(onPaused);
		}

		public void Pause(Action onPaused)
		{
			if(isFinalTurn && !rootCommand.isPause)
			{
				// If the final turn has already triggered, an empty turns command becomes the new
				// root and is registered, so the pause has a live command to act on.
				rootCommand = new Quavibex.Battle.Commands.CommandTurns(((JsonDictionary)Json.Deserialize("{}")));
				Entry(rootCommand);
			}
			rootCommand.Pause(onPaused);
		}
		public void Resume()
		{
			rootCommand.Resume();
		}
	}
}
