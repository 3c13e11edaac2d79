// Stand-in for the JSONObject class the game parses and reads JSON with: a tree of objects (keys and
// list side by side), arrays (list), strings (str), numbers (n, i, f) and booleans (b). Parsing hands
// on to System.Text.Json; only the members the game calls are here.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    enum Kind { Null, String, Number, Object, Array, Bool }

    Kind mKind;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public long i;
    public bool b;

    public float f { get { return n; } }
    public int Count { get { return list == null ? 0 : list.Count; } }

    /// <summary>The JSON in the text; text that is not JSON gives a null object.</summary>
    public static JSONObject Create(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        try
        {
            using (var document = JsonDocument.Parse(json ?? ""))
                return From(document.RootElement);
        }
        catch (JsonException)
        {
            return new JSONObject();
        }
    }

    static JSONObject From(JsonElement element)
    {
        var target = new JSONObject();
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                target.mKind = Kind.Object;
                target.list = new List<JSONObject>();
                target.keys = new List<string>();
                foreach (var property in element.EnumerateObject())
                {
                    target.keys.Add(property.Name);
                    target.list.Add(From(property.Value));
                }
                break;
            case JsonValueKind.Array:
                target.mKind = Kind.Array;
                target.list = new List<JSONObject>();
                foreach (var item in element.EnumerateArray())
                    target.list.Add(From(item));
                break;
            case JsonValueKind.String:
                target.mKind = Kind.String;
                target.str = element.GetString();
                break;
            case JsonValueKind.Number:
                target.mKind = Kind.Number;
                target.n = (float)element.GetDouble();
                target.i = element.TryGetInt64(out long whole) ? whole : (long)element.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                target.mKind = Kind.Bool;
                target.b = element.GetBoolean();
                break;
        }
        return target;
    }

    public JSONObject this[int index]
    {
        get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
    }

    /// <summary>The field of that name, or null.</summary>
    public JSONObject this[string key]
    {
        get { return GetField(key); }
    }

    public JSONObject GetField(string key)
    {
        int index = keys == null ? -1 : keys.IndexOf(key);
        return index < 0 ? null : list[index];
    }

    /// <summary>The field as a number; a number in a string is read too, anything else gives 0.</summary>
    public int GetIntValue(string key)
    {
        JSONObject field = GetField(key);
        if (field == null)
            return 0;
        if (field.mKind == Kind.String)
            return int.TryParse(field.str, out int value) ? value : 0;
        return (int)field.i;
    }

    /// <summary>The field as text (a number or boolean as its JSON text), or null when missing.</summary>
    public string GetStringValue(string key)
    {
        JSONObject field = GetField(key);
        if (field == null || field.mKind == Kind.Null)
            return null;
        return field.mKind == Kind.String ? field.str : field.ToString();
    }

    /// <summary>The field as a boolean; a number is true when not 0, "true" or "1" in a string is true.</summary>
    public bool GetBoolValue(string key)
    {
        JSONObject field = GetField(key);
        if (field == null)
            return false;
        if (field.mKind == Kind.Number)
            return field.n != 0;
        if (field.mKind == Kind.String)
            return field.str == "1" || field.str.ToLowerInvariant() == "true";
        return field.b;
    }

    /// <summary>False for a missing or null object.</summary>
    public static implicit operator bool(JSONObject target)
    {
        return target != null && target.mKind != Kind.Null;
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        Print(sb);
        return sb.ToString();
    }

    void Print(StringBuilder sb)
    {
        switch (mKind)
        {
            case Kind.String: sb.Append(JsonSerializer.Serialize(str)); break;
            case Kind.Number: sb.Append(n == i ? i.ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture)); break;
            case Kind.Bool: sb.Append(b ? "true" : "false"); break;
            case Kind.Null: sb.Append("null"); break;
            default:
                sb.Append(mKind == Kind.Object ? '{' : '[');
                for (int index = 0; index < list.Count; index++)
                {
                    if (index > 0) sb.Append(',');
                    if (mKind == Kind.Object) sb.Append(JsonSerializer.Serialize(keys[index])).Append(':');
                    list[index].Print(sb);
                }
                sb.Append(mKind == Kind.Object ? '}' : ']');
                break;
        }
    }
}
