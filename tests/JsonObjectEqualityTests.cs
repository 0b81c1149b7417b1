/*
 * Checks JsonObjectEquality as an equality comparer for JSONObject. The tests expect object keys
 * in any order, array items in any order but with the same counts, numbers within a small
 * tolerance and values of different types to be unequal. They also expect the hash codes of equal
 * values to match.
 */
using Xunit;

public class JsonObjectEqualityTests
{
	static JSONObject Number(float n)
	{
		return new JSONObject(n);
	}

	static JSONObject Array(params JSONObject[] items)
	{
		JSONObject array = new JSONObject();
		foreach(JSONObject item in items)
		{
			array.Add(item);
		}
		return array;
	}

	/// <summary>
	/// Arguments alternate between a field name and its value.
	/// </summary>
	static JSONObject Object(params object[] fields)
	{
		JSONObject obj = new JSONObject();
		for(int i = 0; i < fields.Length; i += 2)
		{
			obj.AddField((string)fields[i], (JSONObject)fields[i + 1]);
		}
		return obj;
	}

	static bool Same(JSONObject x, JSONObject y)
	{
		return new JsonObjectEquality().Equals(x, y);
	}

	[Fact]
	public void ValuesCompareByContent()
	{
		JSONObject text = new JSONObject { type = JSONObject.Type.STRING, str = "x" };
		JSONObject x = Object("a", Number(1.00001f), "b", Array(Number(1), Number(2)), "c", text, "d", new JSONObject());
		// The numbers differ by 0.00008, within the expected tolerance, while 1366 expects a
		// 0.0002 difference to count as unequal.
		JSONObject y = Object("d", new JSONObject(), "c", text, "b", Array(Number(2), Number(1)), "a", Number(1.00009f));
		Assert.True(Same(x, y));
		Assert.True(Same(Array(x, Number(1.00001f)), Array(Number(1.00009f), y)));
		// This lookup succeeds only if x and y, which hold the same content in a different order,
		// get the same hash code.
		Assert.Contains(y, new System.Collections.Generic.HashSet<JSONObject>(new[] { x }, new JsonObjectEquality()));
	}

	[Fact]
	public void DifferencesMakeValuesUnequal()
	{
		Assert.False(Same(Number(1), new JSONObject { type = JSONObject.Type.STRING, str = "1" }));
		Assert.False(Same(Number(1), Number(1.0002f)));
		Assert.False(Same(Array(Number(1), Number(2)), Array(Number(2), Number(1), Number(1))));
		// Both arrays hold two items, so the count alone does not tell them apart; a second 1 must
		// not match the 2.
		Assert.False(Same(Array(Number(1), Number(1)), Array(Number(1), Number(2))));
		Assert.False(Same(Object("a", Number(1)), Object("a", Number(2))));
		Assert.False(Same(Object("a", Number(1)), Object("a", Number(1), "b", Number(2))));
		Assert.False(Same(Object("a", Number(1), "b", Number(2)), Object("a", Number(1))));
	}
}
