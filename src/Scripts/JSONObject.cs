/*
 * Wraps Json.NET tokens into a mutable tree. The string constructor parses with Json.NET, and the
 * private JToken constructor recurses: object properties become paired keys and list entries,
 * array items become list entries. Building methods append to those lists. Print converts the tree
 * back into JTokens and lets Json.NET write the text. Numbers are held as float, so precision is
 * lost on reading, and whole numbers print without a decimal point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A JSON value read, built and printed as a tree. An OBJECT keeps its field names in
/// <c>keys</c> and their values, in the same order, in <c>list</c>; an ARRAY keeps its
/// items in <c>list</c>.
/// </summary>
public class JSONObject
{
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public bool b;

    public float f
    {
        get { return n; }
    }

    public int Count
    {
        // -1 marks a value with no list; an empty OBJECT or ARRAY gives 0.
        get { return list == null ? -1 : list.Count; }
    }

    public JSONObject this[int index]
    {
        get { return list[index]; }
    }

    /// <summary>
    /// Only OBJECT and ARRAY get a list, and only OBJECT gets keys, so Add needs one of those two
    /// and AddField needs an OBJECT.
    /// </summary>
    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.OBJECT || t == Type.ARRAY)
        {
            list = new List<JSONObject>();
        }

        if (t == Type.OBJECT)
        {
            keys = new List<string>();
        }
    }

    /// <summary>
    /// Parses JSON text. The other parameters are accepted for the callers' sake and not used.
    /// </summary>
    public JSONObject(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
        : this(Parse(json))
    {
    }

    /// <summary>
    /// Chaining to the type constructor first creates the lists before the switch fills them. NULL,
    /// and any token kind TypeOf does not map, leaves every value field at its default.
    /// </summary>
    private JSONObject(JToken token) : this(TypeOf(token))
    {
        switch (type)
        {
            case Type.OBJECT:
                foreach (var property in ((JObject) token).Properties())
                {
                    // Properties come in document order, so keys and list stay aligned index for
                    // index.
                    AddField(property.Name, new JSONObject(property.Value));
                }
                break;
            case Type.ARRAY:
                foreach (var item in token)
                {
                    Add(new JSONObject(item));
                }
                break;
            case Type.STRING:
                str = token.Value<string>();
                break;
            case Type.NUMBER:
                // Integers and decimals alike become float: 16777217 reads back as 16777216.
                n = token.Value<float>();
                break;
            case Type.BOOL:
                b = token.Value<bool>();
                break;
        }
    }

    private static JToken Parse(string json)
    {
        // DateParseHandling.None keeps date-like strings as String tokens; otherwise Json.NET
        // would make Date tokens, which TypeOf maps to NULL.
        using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
        {
            return JToken.ReadFrom(reader);
        }
    }

    private static Type TypeOf(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                return Type.OBJECT;
            case JTokenType.Array:
                return Type.ARRAY;
            case JTokenType.String:
                return Type.STRING;
            case JTokenType.Integer:
            case JTokenType.Float:
                return Type.NUMBER;
            case JTokenType.Boolean:
                return Type.BOOL;
            default:
                // JSON null and every other token kind become NULL.
                return Type.NULL;
        }
    }

    /* Building */

    public void Add(JSONObject item)
    {
        list.Add(item);
    }

    public void Add(string value)
    {
        Add(new JSONObject(Type.STRING) { str = value });
    }

    public void Add(float value)
    {
        Add(new JSONObject(Type.NUMBER) { n = value });
    }

    public void Add(bool value)
    {
        Add(new JSONObject(Type.BOOL) { b = value });
    }

    public void AddField(string name, JSONObject value)
    {
        // Names are not checked for duplicates. A repeated name adds a second pair: GetField finds
        // the first, and ToToken's indexer assignment keeps the last.
        keys.Add(name);
        list.Add(value);
    }

    public void AddField(string name, string value)
    {
        AddField(name, new JSONObject(Type.STRING) { str = value });
    }

    public void AddField(string name, float value)
    {
        AddField(name, new JSONObject(Type.NUMBER) { n = value });
    }

    public void AddField(string name, int value)
    {
        // Goes through float, so ints beyond 2^24 may round to a neighbouring value.
        AddField(name, (float) value);
    }

    public void AddField(string name, bool value)
    {
        AddField(name, new JSONObject(Type.BOOL) { b = value });
    }

    /// <summary>
    /// Adds a field holding a new, empty OBJECT that <paramref name="content"/> fills.
    /// </summary>
    public void AddField(string name, Action<JSONObject> content)
    {
        var field = new JSONObject(Type.OBJECT);
        // The new OBJECT is attached to this one only after content returns.
        content(field);
        AddField(name, field);
    }

    /* Reading */

    /// <summary>
    /// The field's value, or null when this is not an OBJECT holding that field.
    /// </summary>
    public JSONObject GetField(string name)
    {
        // Types other than OBJECT give -1 without reading keys, which is null for them. IndexOf
        // returns the first match.
        var index = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return index < 0 ? null : list[index];
    }

    /// <summary>
    /// Hands the field's value to <paramref name="response"/>, or the name to <paramref name="fail"/> when there is no such field.
    /// </summary>
    public void GetField(string name, Action<JSONObject> response, Action<string> fail = null)
    {
        var field = GetField(name);
        if (field != null)
        {
            response(field);
        }
        else if (fail != null)
        {
            fail(name);
        }
    }

    /* Printing */

    public string Print(bool fancyPrinting = false)
    {
        // Each call builds a fresh JToken tree from the current state; fancyPrinting selects
        // indented output.
        return ToToken().ToString(fancyPrinting ? Formatting.Indented : Formatting.None);
    }

    public override string ToString()
    {
        return Print();
    }

    private JToken ToToken()
    {
        switch (type)
        {
            case Type.OBJECT:
                var obj = new JObject();
                for (var i = 0; i < list.Count; i++)
                {
                    obj[keys[i]] = list[i].ToToken();
                }
                return obj;
            case Type.ARRAY:
                var array = new JArray();
                list.ForEach(item => array.Add(item.ToToken()));
                return array;
            case Type.STRING:
                return new JValue(str);
            case Type.NUMBER:
                // Whole values print as integers: 3f gives 3, while 2.5f stays 2.5. Infinity and
                // values past the long range fail the check and stay float.
                return n == Math.Floor(n) && Math.Abs(n) < long.MaxValue ? new JValue((long) n) : new JValue(n);
            case Type.BOOL:
                return new JValue(b);
            default:
                return JValue.CreateNull();
        }
    }
}
