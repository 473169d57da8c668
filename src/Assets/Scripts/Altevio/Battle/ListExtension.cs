/*
 * Adds array-style editing helpers to List<T> for taking and removing elements at either end or
 * over a range, plus conversion of lists into a JsonCollection. Splice counts startIndex from 1,
 * not 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex.Battle
{
    public static class ListExtension
    {
        /// <summary>
        /// On an empty list the indexer throws ArgumentOutOfRangeException, and the same holds for
        /// Shift.
        /// </summary>
        public static T Pop<T>(this List<T> self)
        {
            var result = self[self.Count - 1];

            self.RemoveAt(self.Count - 1);

            return result;
        }

        public static T Shift<T>(this List<T> self)
        {
            var result = self[0];

            self.RemoveAt(0);

            return result;
        }

        public static void Unshift<T>(this List<T> self, T item)
        {
            self.Insert(0, item);
        }

        /// <summary>
        /// Removes everything from position startIndex - 1 to the end. Example: [a,b,c,d] with
        /// startIndex 2 returns [b,c,d] and leaves [a].
        /// </summary>
        public static List<T> Splice<T>(this List<T> self, int startIndex)
        {
            var deleted = self.Skip(startIndex - 1).ToList();
            self.RemoveRange(self.Count - deleted.Count, deleted.Count);
            return deleted;
        }

        /// <summary>
        /// Example: [a,b,c,d] with startIndex 2 and deleteCount 2 returns [b,c] and leaves [a,d].
        /// The clamp keeps the removal start within 0..Count.
        /// </summary>
        public static List<T> Splice<T>(this List<T> self, int startIndex, int deleteCount)
        {
            var deleted = self.Skip(startIndex - 1).Take(deleteCount).ToList();
            self.RemoveRange(Math.Max(0, Math.Min(startIndex - 1, self.Count)), deleted.Count);
            return deleted;
        }

        public static List<T> Splice<T>(this List<T> self, int startIndex, int deleteCount, T value)
        {
            var deleted = self.Splice(startIndex, deleteCount);

            // A null value inserts nothing. Otherwise the value goes where the removed range
            // began.
            if (value != null)
            {
                self.Insert(Math.Max(0, Math.Min(startIndex - 1, self.Count)), value);
            }

            return deleted;
        }

        public static JsonCollection ToJson(this List<object> self)
        {
            // Starts from an empty JSON array and appends the items in list order.
            var json = (JsonCollection)Json.Deserialize("[]");

            self.ForEach(item => json.AddObject(item));

            return json;
        }

        public static JsonCollection ToJson(this List<JsonObject> self)
        {
            var json = (JsonCollection)Json.Deserialize("[]");

            self.ForEach(item => json.AddObject(item));

            return json;
        }
    }
}
