using System;
using System.Text;

namespace GalaxyUtility
{
    public static class StrUtility
    {
        // Packet type of a protocol method: 32-bit FNV-1a of the name's bytes, top bit cleared.
        // (The same hash gives the name constants in GameConfig.DefineValue, e.g. Guide = 1199899627.)
        public static int HashString(string str)
        {
            uint hash = 2166136261;
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < bytes.Length; ++i)
            {
                hash ^= bytes[i];
                hash = unchecked(hash * 16777619);
            }
            return (int)(hash & 0x7fffffff);
        }

        // Colours the text between pairs of a mark character with an NGUI colour tag:
        // ColorString("a $b$ c", '$', "[9900CC]") gives "a [9900CC]b[-] c".
        // A '<' mark is closed by '>'.
        public static string ColorString(string str, char mark, string color)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            char close = mark == '<' ? '>' : mark;
            StringBuilder sb = new StringBuilder(str.Length + 16);
            bool open = false;
            foreach (char c in str)
            {
                if (!open && c == mark)
                {
                    sb.Append(color);
                    open = true;
                }
                else if (open && c == close)
                {
                    sb.Append("[-]");
                    open = false;
                }
                else
                {
                    sb.Append(c);
                }
            }
            if (open)
            {
                sb.Append("[-]");
            }
            return sb.ToString();
        }

        // Config rows sent by the server come in the form of the config data: Lua table text
        // ({id=1,name="x",list={1,2}}) or JSON with the same lower-case keys ({"id":1,...}).
        // Turns them into JSON for JsonMapper, each key's first letter upper-cased (the config
        // classes' property names); a table of values only becomes an array.
        public static string ResetConfigToJson(string config)
        {
            if (string.IsNullOrEmpty(config))
            {
                return config;
            }
            int pos = 0;
            StringBuilder sb = new StringBuilder(config.Length + 32);
            WriteValue(config, ref pos, sb);
            return sb.ToString();
        }

        static void SkipSeparators(string s, ref int pos)
        {
            while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == ',' || s[pos] == ';'))
            {
                ++pos;
            }
        }

        static int SkipString(string s, int pos)
        {
            char q = s[pos];
            for (++pos; pos < s.Length && s[pos] != q; ++pos)
            {
                if (s[pos] == '\\') ++pos;
            }
            return pos;
        }

        static void WriteValue(string s, ref int pos, StringBuilder sb)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) ++pos;
            if (pos >= s.Length)
            {
                sb.Append("null");
                return;
            }
            char c = s[pos];
            if (c == '{' || c == '[')
            {
                WriteTable(s, ref pos, sb);
            }
            else if (c == '"' || c == '\'')
            {
                int end = SkipString(s, pos);
                string inner = s.Substring(pos + 1, Math.Min(end, s.Length) - pos - 1);
                pos = end + 1;
                sb.Append('"').Append(c == '\'' ? inner.Replace("\"", "\\\"") : inner).Append('"');
            }
            else
            {
                int start = pos;
                while (pos < s.Length && s[pos] != ',' && s[pos] != ';' && s[pos] != '}' && s[pos] != ']' && !char.IsWhiteSpace(s[pos])) ++pos;
                string word = s.Substring(start, pos - start);
                sb.Append(word == "nil" ? "null" : word);
            }
        }

        static void WriteTable(string s, ref int pos, StringBuilder sb)
        {
            ++pos; // '{' or '['
            // A table with a "key =" or "key :" entry is an object, else an array.
            bool isObject = false;
            int depth = 0;
            for (int i = pos; i < s.Length; ++i)
            {
                char c = s[i];
                if (c == '"' || c == '\'') i = SkipString(s, i);
                else if (c == '{' || c == '[') ++depth;
                else if (c == '}' || c == ']') { if (depth == 0) break; --depth; }
                else if ((c == '=' || c == ':') && depth == 0) { isObject = true; break; }
            }

            sb.Append(isObject ? '{' : '[');
            bool first = true;
            while (true)
            {
                SkipSeparators(s, ref pos);
                if (pos >= s.Length || s[pos] == '}' || s[pos] == ']')
                {
                    ++pos;
                    break;
                }
                if (!first) sb.Append(',');
                first = false;
                if (isObject)
                {
                    int start = pos;
                    if (s[pos] == '[') ++pos;
                    if (s[pos] == '"' || s[pos] == '\'') pos = SkipString(s, pos) + 1;
                    while (pos < s.Length && s[pos] != '=' && s[pos] != ':') ++pos;
                    string key = s.Substring(start, pos - start).Trim().TrimStart('[').TrimEnd(']').Trim().Trim('"', '\'');
                    ++pos; // '=' or ':'
                    if (key.Length > 0)
                    {
                        key = char.ToUpper(key[0]) + key.Substring(1);
                    }
                    sb.Append('"').Append(key).Append("\":");
                }
                WriteValue(s, ref pos, sb);
            }
            sb.Append(isObject ? '}' : ']');
        }
    }
}
