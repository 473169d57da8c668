// Stand-in for MiniJSON's Json: reads JSON into Dictionary<string, object>, List<object>, long,
// double, string, bool and null, and writes dictionaries, lists and plain values back out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	/// <summary>
	/// Converts between JSON text and nested dictionaries, lists and plain values: Deserialize
	/// parses through a Reader that walks the text by position, and Serialize writes a value
	/// recursively into one StringBuilder.
	/// </summary>
	public static class Json
	{
		/// <summary>The value the text holds, or null when the text is null or not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			var reader = new Reader(json);
			object value;
			if (!reader.TryValue(out value)) return null;
			reader.SkipSpace();
			// Text left over after the first value makes the whole result null in this stub,
			// unlike MiniJSON, which returns the first value and ignores the rest.
			return reader.AtEnd ? value : null;
		}

		public static string Serialize(object obj)
		{
			var sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		// Reading ------------------------------------------------------------
		class Reader
		{
			readonly string m_text;
			int m_pos;

			public Reader(string text) { m_text = text; }

			public bool AtEnd { get { return m_pos >= m_text.Length; } }

			public void SkipSpace()
			{
				while (!AtEnd && char.IsWhiteSpace(m_text[m_pos])) m_pos++;
			}

			bool Take(char c)
			{
				SkipSpace();
				if (AtEnd || m_text[m_pos] != c) return false;
				m_pos++;
				return true;
			}

			bool TakeWord(string word)
			{
				if (!m_text.AsSpan(m_pos).StartsWith(word, StringComparison.Ordinal)) return false;
				m_pos += word.Length;
				return true;
			}

			public bool TryValue(out object value)
			{
				value = null;
				SkipSpace();
				if (AtEnd) return false;
				switch (m_text[m_pos]) {
					case '{': return TryObject(out value);
					case '[': return TryArray(out value);
					case '"': {
						string s;
						var ok = TryString(out s);
						value = s;
						return ok;
					}
					case 't': value = true; return TakeWord("true");
					case 'f': value = false; return TakeWord("false");
					case 'n': return TakeWord("null");
					default: return TryNumber(out value);
				}
			}

			bool TryObject(out object value)
			{
				var dict = new Dictionary<string, object>();
				value = dict;
				m_pos++;
				if (Take('}')) return true;
				do {
					SkipSpace();
					string key;
					object item;
					if (AtEnd || m_text[m_pos] != '"' || !TryString(out key)) return false;
					if (!Take(':') || !TryValue(out item)) return false;
					dict[key] = item;
				} while (Take(','));
				return Take('}');
			}

			bool TryArray(out object value)
			{
				var list = new List<object>();
				value = list;
				m_pos++;
				if (Take(']')) return true;
				do {
					object item;
					if (!TryValue(out item)) return false;
					list.Add(item);
				} while (Take(','));
				return Take(']');
			}

			bool TryString(out string value)
			{
				value = null;
				var sb = new StringBuilder();
				m_pos++;
				while (!AtEnd) {
					var c = m_text[m_pos++];
					if (c == '"') { value = sb.ToString(); return true; }
					if (c != '\\') { sb.Append(c); continue; }
					if (AtEnd) return false;
					c = m_text[m_pos++];
					switch (c) {
						case '"': case '\\': case '/': sb.Append(c); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'u': {
							int code;
							if (m_pos + 4 > m_text.Length || !int.TryParse(m_text.Substring(m_pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code)) return false;
							sb.Append((char)code);
							m_pos += 4;
							break;
						}
						default: return false;
					}
				}
				return false;
			}

			bool TryNumber(out object value)
			{
				value = null;
				int start = m_pos;
				bool integer = true;
				while (!AtEnd) {
					var c = m_text[m_pos];
					if (c == '.' || c == 'e' || c == 'E') integer = false;
					else if (!((c >= '0' && c <= '9') || c == '-' || c == '+')) break;
					m_pos++;
				}
				var s = m_text.Substring(start, m_pos - start);
				if (s.Length == 0 || s[0] == '+') return false;
				long l;
				if (integer && long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) { value = l; return true; }
				double d;
				if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return false;
				value = d;
				return true;
			}
		}

		// Writing ------------------------------------------------------------
		static void Write(StringBuilder sb, object value)
		{
			switch (value) {
				case null: sb.Append("null"); break;
				case string s: WriteString(sb, s); break;
				case char c: WriteString(sb, c.ToString()); break;
				case bool b: sb.Append(b ? "true" : "false"); break;
				// An enum is written as its number here, unlike MiniJSON, which writes its name as
				// a string.
				case Enum e: sb.Append(Convert.ToInt64(e, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)); break;
				case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
				case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); break;
				case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _: case ulong _: case decimal _:
					sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
					break;
				case IDictionary dict: {
					sb.Append('{');
					bool first = true;
					foreach (DictionaryEntry entry in dict) {
						if (!first) sb.Append(',');
						first = false;
						WriteString(sb, entry.Key.ToString());
						sb.Append(':');
						Write(sb, entry.Value);
					}
					sb.Append('}');
					break;
				}
				case IList list: {
					sb.Append('[');
					for (int i = 0; i < list.Count; i++) {
						if (i > 0) sb.Append(',');
						Write(sb, list[i]);
					}
					sb.Append(']');
					break;
				}
				default: WriteString(sb, value.ToString()); break;
			}
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (var c in s) {
				switch (c) {
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
