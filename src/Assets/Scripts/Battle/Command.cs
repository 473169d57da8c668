/*
 * Base class for one timed battle command that an owner advances by calling Update repeatedly. The
 * first Update calls OnInitialize, and a break type of none triggers the command at once; each
 * later Update calls OnUpdate and advances a frame counter at 30 per second. Under the manual
 * break type the command finishes itself once the counter passes the frame count read from the
 * JSON; otherwise a subclass or caller has to call Trigger, Done or Finish. Find searches a list
 * depth first, descending into set, chain and turns containers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex.Battle
{
	public class Command
	{
		public bool isTriggered { get; private set; }
		public bool isDone { get; private set; }
		public bool isFinished { get; private set; }
		protected BattleEngine engine
		{
			get
			{
				return BattleEngine.Instance;
			}
		}

		public const string BREAKTYPE_NONE = "none";
		public const string BREAKTYPE_AUTO = "auto";
		public const string BREAKTYPE_MANUAL = "manual";
		/// <summary>
		/// Auto is the default break type; a break_type key in the raw JSON overrides it.
		/// </summary>
		protected string m_breakType = BREAKTYPE_AUTO;

		protected float m_frameMax;
		protected float m_frameCount;
		/// <summary>
		/// Progress from 0 toward 1; the counter is clamped to m_frameMax only under the manual
		/// break type, so under other types the ratio can pass 1.
		/// </summary>
		public float ratio
		{
			get { return m_frameCount / m_frameMax; }
		}
		private bool m_initialized = false;

		public Command() {}
		public Command(JsonDictionary raw)
		{
			m_breakType = raw.ContainsKey("break_type") ? (string)raw["break_type"] : m_breakType;
			m_frameMax = raw.ContainsKey("frame") ? (float)raw["frame"] : m_frameMax;
		}

		public void Dispose()
		{
			OnDispose();
		}

		/// <summary>
		/// この処理は２重にコールできない。
		/// </summary>
		public void Update()
		{
			if(isFinished)
			{
				return;
			}
			if(!m_initialized)
			{
				OnInitialize();
				m_initialized = true;
				if(m_breakType == BREAKTYPE_NONE)
				{
					Trigger();
				}
				// OnInitialize or the immediate trigger may already have finished the command;
				// returning here skips OnUpdate and frame counting for it.
				if(isFinished)
				{
					return;
				}
			}

			OnUpdate();
			// Converts frame time to 30 fps frames and caps each step at one frame: at 60 fps
			// (about 0.0167 s) a step adds 0.5, while a 0.1 s hitch adds 1 instead of 3.
			float delta = BattleRules.BaseFps * Time.smoothDeltaTime;
			delta = delta < 1 ? delta : 1;
			m_frameCount += delta;
			if(m_breakType == BREAKTYPE_MANUAL && m_frameCount > m_frameMax)
			{
				m_frameCount = m_frameMax;
				OnCompleteFrame();
			}
		}

		/// <summary>
		/// このコマンドが終わったことを上位に伝える
		/// </summary>
		public void Trigger()
		{
			isTriggered = true;
		}

		public void Done()
		{
			isDone = true;
		}

		/// <summary>
		/// Sets all three flags so the owner sees the command as fully complete, then runs the
		/// subclass hook.
		/// </summary>
		public void Finish()
		{
			isTriggered = true;
			isDone = true;
			isFinished = true;
			OnFinish();
		}

		public static Command Find(List<Command> commands, System.Predicate<Command> match)
		{
			Command result = null;
			foreach(Command command in commands)
			{
				// Dispatches on the short type name, the text after the last dot, so only these
				// three container classes are searched into; the first non-null result stops the
				// loop.
				string type =  command.GetType().ToString();
				type = type.Substring(type.LastIndexOf(".")+1);
				switch(type)
				{
				case "CommandSet":
					result = ((Quavibex.Battle.Commands.CommandSet)command).Find(match);
					break;
				case "CommandChain":
					result = ((Quavibex.Battle.Commands.CommandChain)command).Find(match);
					break;
				case "CommandTurns":
					result = ((Quavibex.Battle.Commands.CommandTurns)command).Find(match);
					break;
				default:
					result = match(command) ? command : null;
					break;
				}
				if(result != null)
				{
					break;
				}
			}
			return result;
		}

		protected virtual void OnDispose(){}
		protected virtual void OnInitialize(){}
		protected virtual void OnUpdate(){}
		protected virtual void OnCompleteFrame()
		{
			Finish();
		}
		protected virtual void OnFinish(){}
	}
}
