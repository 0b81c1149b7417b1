// Stand-in for the JSONObject library: a small replacement written from the scripts' calls. It
// holds one JSON value, builds objects and arrays, and writes JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public float n;
	public bool b;

	public JSONObject()
	{
	}

	public JSONObject(float f)
	{
		type = Type.NUMBER;
		n = f;
	}

	public bool HasField(string name)
	{
		return type == Type.OBJECT && keys.Contains(name);
	}

	public JSONObject this[string name]
	{
		get
		{
			return HasField(name) ? list[keys.IndexOf(name)] : null;
		}
	}

	// A value that is not an object becomes an empty object first.
	public void AddField(string name, JSONObject obj)
	{
		if (type != Type.OBJECT)
		{
			type = Type.OBJECT;
			keys.Clear();
			list.Clear();
		}
		keys.Add(name);
		list.Add(obj);
	}

	public void SetField(string name, JSONObject obj)
	{
		if (HasField(name))
		{
			list[keys.IndexOf(name)] = obj;
		}
		else
		{
			AddField(name, obj);
		}
	}

	// A value that is not an array becomes an empty array first.
	public void Add(JSONObject obj)
	{
		if (type != Type.ARRAY)
		{
			type = Type.ARRAY;
			keys.Clear();
			list.Clear();
		}
		list.Add(obj);
	}

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}

	void Write(StringBuilder sb)
	{
		switch (type)
		{
		case Type.STRING:
			sb.Append('"').Append(str.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
			break;
		case Type.NUMBER:
			sb.Append(n.ToString(CultureInfo.InvariantCulture));
			break;
		case Type.BOOL:
			sb.Append(b ? "true" : "false");
			break;
		case Type.ARRAY:
		case Type.OBJECT:
			sb.Append(type == Type.ARRAY ? '[' : '{');
			for (int i = 0; i < list.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				if (type == Type.OBJECT)
				{
					sb.Append('"').Append(keys[i]).Append("\":");
				}
				list[i].Write(sb);
			}
			sb.Append(type == Type.ARRAY ? ']' : '}');
			break;
		default:
			sb.Append("null");
			break;
		}
	}
}
