/*
 * Wraps MiniJSON so that errors are logged instead of thrown. Serialize returns null after a
 * failure. Deserialize returns null for null or empty input and for a failed or null parse, and
 * otherwise wraps the parsed tree in a JsonObject.
 */
using MiniJSON;
using System;
using UnityEngine;

namespace Quavibex
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            string json = null;
            try {
                json = MiniJSON.Json.Serialize(obj);
            }
            catch (Exception e) {
                Debug.LogError(e.Message);
            }
            return json;
        }

        public static JsonObject Deserialize(string json)
        {
            object obj = null;
            if (string.IsNullOrEmpty (json)) {
                return null;
            }
            try {
                obj = MiniJSON.Json.Deserialize (json);
            }
            catch (Exception e) {
                Debug.LogError (e.Message);
            }
            if (obj == null)
                return null;
            return new JsonObject(obj);
        }
    }
}
