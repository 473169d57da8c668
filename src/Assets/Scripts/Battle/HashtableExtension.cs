/*
 * Copies every entry of a Hashtable into a new empty JsonDictionary, casting each key to string.
 */
using System.Collections;

namespace Quavibex.Battle
{
	public static class HashtableExtension {
		public static JsonDictionary ToJson(this Hashtable self) {
			JsonDictionary json = (JsonDictionary)Json.Deserialize("{}");
			foreach (string key in self.Keys) {
				json.AddObject(key, self[key]);
			}
			return json;
		}
	}
}
