/*
 * Compares JSONObject trees by value so they can be used with LINQ Contains. Numbers match within
 * 0.0001, arrays are compared as unordered collections, and objects are compared key by key
 * recursively.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class JsonObjectEquality : IEqualityComparer<JSONObject> {

public bool Equals(JSONObject x, JSONObject y){
		
		if(x.type != y.type){
			return false;
		}
		switch ( x.type )
		{
		case JSONObject.Type.NULL:
				return true;
		case JSONObject.Type.BOOL:
				return x.b == y.b;
		case JSONObject.Type.NUMBER:
				return UnityEngine.Mathf.Abs((float)(x.n - y.n)) < 0.0001;
		case JSONObject.Type.STRING:
				return x.str == y.str;
		case JSONObject.Type.ARRAY:
			// Arrays match when their counts agree and each element of either list has an equal
			// element in the other. So [1,1,2] and [1,2,2] compare equal.
			if(x.list.Count != y.list.Count){
				return false;
			}
			foreach (JSONObject node in x.list) {
				if(!y.list.Contains(node, this)){
					return false;
				}
			}
			foreach (JSONObject node in y.list) {
				if(!x.list.Contains(node, this)){
					return false;
				}
			}
			return true;
		case JSONObject.Type.OBJECT:
			// Both key sets are checked, so a key present on only one side fails the comparison.
			foreach (string key in x.keys) {
				if(!y.HasField(key)){
					return false;
				}
				if(!Equals(x[key],y[key])){
					return false;
				}
			}
			foreach (string key in y.keys) {
				if(!x.HasField(key)){
					return false;
				}
				if(!Equals(y[key],x[key])){
					return false;
				}
			}
			return true;
		default:
			return true;
		}
	}

	public int GetHashCode(JSONObject obj)
	{
	    if (obj == null) return 0;
	    // 确保所有将被判断为"相同"的对象的哈希值相同: 数字有误差, 数组与对象不计顺序, 所以只按类型
	    return (int)obj.type;
	}
}
