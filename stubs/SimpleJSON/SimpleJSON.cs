// Stand-in for SimpleJSON: parses JSON text into nodes that index, convert, iterate and write back to JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => JSONNode.Parse(aJSON);
    }

    /// <summary>A JSON value. A missing key or index reads as an empty node that equals null and gives "", 0 and false.</summary>
    public abstract class JSONNode : IEnumerable
    {
        public virtual JSONNode this[string aKey] { get => new JSONLazy(this, aKey); set { } }
        public virtual JSONNode this[int aIndex] { get => new JSONLazy(this, null); set { } }
        public virtual string Value { get => string.Empty; set { } }
        public virtual int Count => 0;
        public virtual bool IsArray => false;
        public virtual bool IsString => false;
        public virtual IEnumerable<string> Keys { get { yield break; } }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) => Add(null, aItem);

        public virtual double AsDouble
        {
            get => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0.0;
            set => Value = value.ToString("R", CultureInfo.InvariantCulture);
        }
        public virtual int AsInt { get => (int)AsDouble; set => AsDouble = value; }
        public virtual float AsFloat { get => (float)AsDouble; set => AsDouble = value; }
        public virtual long AsLong
        {
            get => long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : (long)AsDouble;
            set => Value = value.ToString(CultureInfo.InvariantCulture);
        }
        public virtual bool AsBool
        {
            // A string that is neither a bool nor a nonzero number, such as "yes", reads as false
            // here, while SimpleJSON treats any non-empty Value as true.
            get => bool.TryParse(Value, out bool v) ? v : AsDouble != 0;
            set => Value = value ? "true" : "false";
        }
        public virtual JSONArray AsArray => this as JSONArray;
        public virtual JSONObject AsObject => this as JSONObject;

        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { yield break; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }
        internal abstract void Write(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("X4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        internal static bool IsNullLike(object o) => o is null || o is JSONNull || (o is JSONLazy l && l.made is null);

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = IsNullLike(a), bNull = IsNullLike(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();

        public static implicit operator JSONNode(string s) => s == null ? (JSONNode)new JSONNull() : new JSONString(s);
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;
        public static implicit operator JSONNode(double n) => new JSONNumber(n);
        public static implicit operator double(JSONNode d) => d == null ? 0 : d.AsDouble;
        public static implicit operator JSONNode(float n) => new JSONNumber(n);
        public static implicit operator float(JSONNode d) => d == null ? 0 : d.AsFloat;
        public static implicit operator JSONNode(int n) => new JSONNumber(n);
        public static implicit operator int(JSONNode d) => d == null ? 0 : d.AsInt;
        public static implicit operator JSONNode(long n) => new JSONNumber(n);
        public static implicit operator long(JSONNode d) => d == null ? 0 : d.AsLong;
        public static implicit operator JSONNode(bool b) => new JSONBool(b);
        public static implicit operator bool(JSONNode d) => d == null ? false : d.AsBool;
        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> aKeyValue) => aKeyValue.Value;

        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null) return null;
            int pos = 0;
            SkipSpace(aJSON, ref pos);
            if (pos >= aJSON.Length) return null;
            return ParseValue(aJSON, ref pos);
        }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        static JSONNode ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) throw new FormatException("JSON: unexpected end of text");
            char c = s[pos];
            if (c == '{')
            {
                var obj = new JSONObject();
                pos++;
                while (true)
                {
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                    string key = s[pos] == '"' || s[pos] == '\'' ? ParseString(s, ref pos) : ParseBare(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != ':') throw new FormatException("JSON: ':' expected at " + pos);
                    pos++;
                    obj[key] = ParseValue(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') pos++;
                    else if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                    else throw new FormatException("JSON: ',' or '}' expected at " + pos);
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                pos++;
                while (true)
                {
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                    arr.Add(ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') pos++;
                    else if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                    else throw new FormatException("JSON: ',' or ']' expected at " + pos);
                }
            }
            if (c == '"' || c == '\'') return new JSONString(ParseString(s, ref pos));
            string token = ParseBare(s, ref pos);
            if (token == "true") return new JSONBool(true);
            if (token == "false") return new JSONBool(false);
            if (token == "null") return new JSONNull();
            if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return new JSONNumber(d);
            return new JSONString(token);
        }

        static string ParseBare(string s, ref int pos)
        {
            int start = pos;
            while (pos < s.Length && ",:]}".IndexOf(s[pos]) < 0 && !char.IsWhiteSpace(s[pos])) pos++;
            if (pos == start) throw new FormatException("JSON: value expected at " + pos);
            return s.Substring(start, pos - start);
        }

        static string ParseString(string s, ref int pos)
        {
            char quote = s[pos++];
            var sb = new StringBuilder();
            while (pos < s.Length && s[pos] != quote)
            {
                char c = s[pos++];
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) break;
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            if (pos >= s.Length) throw new FormatException("JSON: unterminated string");
            pos++;
            return sb.ToString();
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        public override bool IsArray => true;
        public override int Count => list.Count;
        public override string Value { get => ToString(); set { } }

        /// <summary>An index outside the array reads as an empty node; writing there (e.g. -1) appends.</summary>
        public override JSONNode this[int aIndex]
        {
            get => aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONLazy(this, null);
            set
            {
                if (IsNullLike(value)) value = new JSONNull();
                if (aIndex >= 0 && aIndex < list.Count) list[aIndex] = value;
                else list.Add(value);
            }
        }
        public override JSONNode this[string aKey] { get => new JSONLazy(this, null); set => Add(value); }

        public override void Add(string aKey, JSONNode aItem) => list.Add(IsNullLike(aItem) ? new JSONNull() : aItem);

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (var n in list.ToArray()) yield return new KeyValuePair<string, JSONNode>(string.Empty, n);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONObject : JSONNode
    {
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
        readonly List<string> order = new List<string>();

        public override int Count => order.Count;
        public override string Value { get => ToString(); set { } }
        public override IEnumerable<string> Keys => order.ToArray();

        public override JSONNode this[string aKey]
        {
            get => aKey != null && dict.TryGetValue(aKey, out var n) ? n : new JSONLazy(this, aKey);
            set => Add(aKey, value);
        }
        public override JSONNode this[int aIndex]
        {
            get => aIndex >= 0 && aIndex < order.Count ? dict[order[aIndex]] : new JSONLazy(this, null);
            set
            {
                if (aIndex >= 0 && aIndex < order.Count) dict[order[aIndex]] = IsNullLike(value) ? new JSONNull() : value;
                else Add(null, value);
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (IsNullLike(aItem)) aItem = new JSONNull();
            if (aKey == null) aKey = Guid.NewGuid().ToString();
            if (!dict.ContainsKey(aKey)) order.Add(aKey);
            dict[aKey] = aItem;
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (var k in order.ToArray()) yield return new KeyValuePair<string, JSONNode>(k, dict[k]);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, order[i]);
                sb.Append(':');
                dict[order[i]].Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONString : JSONNode
    {
        string data;
        public JSONString(string aData) { data = aData; }
        public override bool IsString => true;
        public override string Value { get => data; set => data = value; }
        internal override void Write(StringBuilder sb) => WriteString(sb, data);
    }

    public class JSONNumber : JSONNode
    {
        double data;
        public JSONNumber(double aData) { data = aData; }
        public override string Value
        {
            get => data.ToString("R", CultureInfo.InvariantCulture);
            set { if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v)) data = v; }
        }
        public override double AsDouble { get => data; set => data = value; }
        public override long AsLong { get => (long)data; set => data = value; }
        public override bool AsBool { get => data != 0; set => data = value ? 1 : 0; }
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONBool : JSONNode
    {
        bool data;
        public JSONBool(bool aData) { data = aData; }
        public override string Value { get => data ? "true" : "false"; set { if (bool.TryParse(value, out bool v)) data = v; } }
        public override bool AsBool { get => data; set => data = value; }
        public override double AsDouble { get => data ? 1 : 0; set => data = value != 0; }
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    /// <summary>
    /// Value is the empty string here, inherited from the base class, while SimpleJSON's JSONNull
    /// gives "null".
    /// </summary>
    public class JSONNull : JSONNode
    {
        internal override void Write(StringBuilder sb) => sb.Append("null");
    }

    /// <summary>
    /// What a missing key or index reads as. It equals null and reads as empty; writing into it
    /// creates the object or array in its parent (node["a"][0]["b"] = 1 builds {"a":[{"b":1}]}).
    /// </summary>
    internal class JSONLazy : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;
        internal JSONNode made;

        public JSONLazy(JSONNode aParent, string aKey) { parent = aParent; key = aKey; }

        JSONNode Make(JSONNode container)
        {
            if (made is not null) return made;
            made = container;
            if (parent is null) return made;
            if (key != null) parent[key] = made;
            else parent.Add(made);
            return made;
        }

        public override JSONNode this[string aKey]
        {
            get => made is not null ? made[aKey] : new JSONLazy(this, aKey);
            set => Make(new JSONObject())[aKey] = value;
        }
        public override JSONNode this[int aIndex]
        {
            get => made is not null ? made[aIndex] : new JSONLazy(this, null);
            set => Make(new JSONArray())[aIndex] = value;
        }
        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null) Make(new JSONArray()).Add(aItem);
            else Make(new JSONObject()).Add(aKey, aItem);
        }
        /// <summary>
        /// Setting Value on a missing node is ignored here, and so is setting AsInt, AsFloat,
        /// AsDouble, AsLong or AsBool, since they all go through Value; SimpleJSON's lazy node
        /// stores the new value in its parent.
        /// </summary>
        public override string Value { get => made is not null ? made.Value : string.Empty; set { } }
        public override int Count => made is not null ? made.Count : 0;
        public override bool IsArray => made is not null && made.IsArray;
        public override IEnumerable<string> Keys => made is not null ? made.Keys : new string[0];
        /// <summary>
        /// AsArray and AsObject on a missing node give a new container that is not attached to the
        /// parent, so items added to it are lost, while SimpleJSON's lazy node attaches it.
        /// </summary>
        public override JSONArray AsArray => made is not null ? made.AsArray : new JSONArray();
        public override JSONObject AsObject => made is not null ? made.AsObject : new JSONObject();
        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            return made is not null ? made.GetEnumerator() : base.GetEnumerator();
        }
        internal override void Write(StringBuilder sb)
        {
            if (made is not null) made.Write(sb);
            else sb.Append("null");
        }
    }
}
