/*
 * Small static helpers for talk commands: turning a JSON dictionary into a list, deciding whether
 * a command may be skipped, and converting milliseconds to seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quavibex
{
	public static class TalkCommandHelper
	{
		public static JsonCollection Dictionary2Collection(JsonDictionary dictionary)
		{
			// Starts from an empty JSON array. Each value is appended in the dictionary's
			// enumeration order, and the keys are dropped.
			var result = Json.Deserialize("[]").collection;
			foreach( KeyValuePair<string, JsonObject> pair in dictionary ){
				result.AddObject(pair.Value);
			}
			return result;
		}

		public static bool CheckSkippable(string commandName)
		{
			// The six listed commands are not skippable. Every other name, including unknown ones,
			// is skippable.
			return !Array.Exists(new []{"show_background", "hide_background", "selection", "jump", "battle", "end" }, (i) => i == commandName);
		}

		public static float ParseMilliSecToSec(JsonObject requiredMilliSeconds)
		{
			// For example, 1500 becomes 1.5.
			return (float)requiredMilliSeconds * 0.001f;
		}
	}
}
