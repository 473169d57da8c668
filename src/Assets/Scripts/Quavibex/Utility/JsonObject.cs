/*
 * Wraps MiniJSON's parsed objects in a tree that can be walked and converted. The JsonObject
 * constructor turns an IDictionary into a JsonDictionary and any other ICollection into a
 * JsonCollection, and those wrap each child through JsonObject.Create, so the whole tree is
 * converted when it is built. Leaves keep their raw value, and the implicit operators parse its
 * string form into numbers, strings or bools. The indexers throw InvalidCastException when the
 * wrapped value is the wrong kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Quavibex
{
    public class JsonObject
    {
        public JsonObject (object value)
        {
            // The dictionary check has to come first, because IDictionary also implements
            // ICollection.
            if (value is IDictionary) {
                this.value = new JsonDictionary(value as IDictionary);
            }
            else if (value is ICollection) {
                this.value = new JsonCollection(value as ICollection);
            }
            else {
                this.value = value;
            }
        }

        public JsonDictionary dictionary {
            get { return value as JsonDictionary; }
        }

        public JsonCollection collection {
            get { return value as JsonCollection; }
        }

        public object value {
            get;
            protected set;
        }

        /// <summary>
        /// Null is returned as is rather than wrapped, so JSON null values are stored as null
        /// entries. An existing JsonObject passes through unchanged instead of being wrapped twice.
        /// </summary>
        public static JsonObject Create(object value)
        {
            if (value == null)
                return null;
                
            if (value is JsonObject)
                return value as JsonObject;
            return new JsonObject(value);
        }

        public JsonObject this[string key] {
            get {
                var dic = value as JsonDictionary;
                if (dic == null)
                    throw GetInvalidCastException(dic);
                // A missing key throws KeyNotFoundException from Dictionary.
                // JsonDictionary.GetObject handles optional keys.
                return dic[key];
            }
            set {
                var dic = this.value as JsonDictionary;
                if (dic == null)
                    throw GetInvalidCastException(dic);
                // Inside a setter, value means the JsonObject being assigned, which is why the
                // wrapped content is reached through this.value.
                dic[key] = value;
            }
        }

        public JsonObject this[int index] {
            get {
                var col = value as JsonCollection;
                if (col == null)
                    throw GetInvalidCastException(col);
                return col[index];
            }
            set {
                var col = this.value as JsonCollection;
                if (col == null)
                    throw GetInvalidCastException(col);
                col[index] = value;
            }
        }

        public override string ToString ()
        {
            // For a dictionary or collection this gives the type name, not JSON text.
            return value.ToString();
        }

        private static InvalidCastException GetInvalidCastException(object value)
        {
            var valueStr = value == null ? "null" : value.ToString();
            return new InvalidCastException(string.Format("invalid cast: {0}", valueStr));
        }

        public bool IsDictionary {
            get {
                return value is JsonDictionary;
            }
        }

        public bool IsCollection {
            get {
                return value is JsonCollection;
            }
        }

        /// <summary>
        /// True for any leaf, whether it holds a string, a number or a bool.
        /// </summary>
        public bool IsPrimitive {
            get {
                return !IsDictionary && !IsCollection;
            }
        }

        public static implicit operator JsonCollection(JsonObject target)
        {
            if (target == null)
                return null;
            return target.value as JsonCollection;
        }

        public static implicit operator JsonDictionary(JsonObject target)
        {
            if (target == null)
                return null;
            return target.value as JsonDictionary;
        }

        public static implicit operator string(JsonObject target)
        {
            if (target == null)
                return null;
            return target.ToString();
        }

        public static implicit operator long(JsonObject target)
        {
            if (target == null)
                return 0;
            // Example: JSON 42 gives "42" and then 42, while JSON 1.5 gives "1.5" and long.Parse
            // throws FormatException. A null target gives 0.
            return long.Parse(target.value.ToString());
        }

        public static implicit operator int(JsonObject target)
        {
            if (target == null)
                return 0;
            // A value outside the int range, such as 3000000000, makes int.Parse throw
            // OverflowException.
            return int.Parse(target.value.ToString());
        }

        public static implicit operator short(JsonObject target)
        {
            if (target == null)
                return 0;
            return short.Parse(target.value.ToString());
        }

        public static implicit operator sbyte(JsonObject target)
        {
            if (target == null)
                return 0;
            return sbyte.Parse(target.value.ToString());
        }

        public static implicit operator ulong(JsonObject target)
        {
            if (target == null)
                return 0;
            return ulong.Parse(target.value.ToString());
        }

        public static implicit operator uint(JsonObject target)
        {
            if (target == null)
                return 0;
            return uint.Parse (target.value.ToString ());
        }

        public static implicit operator ushort(JsonObject target)
        {
            if (target == null)
                return 0;
            return ushort.Parse (target.value.ToString ());
        }

        public static implicit operator byte(JsonObject target)
        {
            if (target == null)
                return 0;
            return byte.Parse (target.value.ToString ());
        }

        public static implicit operator float(JsonObject target)
        {
            if (target == null)
                return 0;
            return float.Parse(target.value.ToString());
        }

        public static implicit operator double(JsonObject target)
        {
            if (target == null)
                return 0;
            return double.Parse(target.value.ToString());
        }

        public static implicit operator bool(JsonObject target)
        {
            // Example: a JSON true gives "True" and so true, 0 gives false, 2 gives true, and
            // "yes" throws InvalidCastException.
            if (target == null || string.IsNullOrEmpty(target.value.ToString()))
                return false;
            bool result;
            if (bool.TryParse(target.value.ToString(), out result))
                return result;
            int val;
            if (int.TryParse(target.value.ToString(), out val))
                return val != 0;
            throw GetInvalidCastException(target.value);
        }
    }

    public class JsonDictionary : Dictionary<string, JsonObject>
    {
        public JsonDictionary(IDictionary values = null)
        {
            if (values != null) {
                foreach (DictionaryEntry kvp in values) {
                    // Keys are cast with as string, so a non-string key becomes null and Add
                    // rejects it. A duplicate key also throws.
                    AddObject(kvp.Key as string, kvp.Value);
                }
            }
        }

        public void AddObject(string key, object value)
        {
            this.Add(key, JsonObject.Create(value));
        }

        public JsonObject GetObject(string key)
        {
            // Returns null both for a missing key and for a key whose value is JSON null.
            return ContainsKey(key) ? this[key] : null;
        }

        public bool GetValue(string key, bool defaultValue)
        {
            if (!ContainsKey(key) || this[key] == null)
                return defaultValue;
            bool result = false;
            // Text that is not a bool is compared with "1". Example: "True" gives true, "1" gives
            // true, and "0" or "2" gives false.
            if (!bool.TryParse(this[key].ToString(), out result))
                return this[key].ToString() == "1";
            return result;
        }

        public long GetValue(string key, long defaultValue)
        {
            if (!ContainsKey(key) || this[key] == null)
                return defaultValue;
            // Relies on the implicit long operator, so a non-integer value throws FormatException.
            return this[key];
        }

        public string GetValue(string key, string defaultValue)
        {
            if (!ContainsKey(key) || this[key] == null)
                return defaultValue;
            // Relies on the implicit string operator, so a nested dictionary comes back as its
            // type name.
            return this[key];
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            // bool goes to its own overload so that "1" and textual flags are accepted.
            if (typeof(T) == typeof(bool))
                return (T)(object)GetValue(key, (bool)(object)defaultValue);
            if (!ContainsKey(key) || this[key] == null)
                return defaultValue;
            // Converts the raw leaf value. Example: a long 5 asked for as int gives 5, while a
            // wrapped JsonDictionary throws InvalidCastException.
            return (T)Convert.ChangeType(this[key].value, typeof(T));
        }
    }

    public class JsonCollection : List<JsonObject>
    {
        public JsonCollection(ICollection values = null)
        {
            if (values != null) {
                var e = values.GetEnumerator();
                while (e.MoveNext()) {
                    var o = e.Current;
                    // Each element is wrapped through Create, so null elements stay null in the
                    // list.
                    Add(JsonObject.Create(o));
                }
            }
        }

        public void AddObject(object value)
        {
            this.Add(JsonObject.Create(value));
        }
    }
}
