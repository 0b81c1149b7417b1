/*
 * Creates objects from Resources prefabs and destroys them, with no pooling; constructing one sets
 * the static mSingleInstance.
 */
using UnityEngine;

public class ObjPoolManager {

	public static ObjPoolManager mSingleInstance;

	public ObjPoolManager()
	{
		mSingleInstance = this;
	}

	public GameObject CreateGameObjectFromPrefabNoPool(Transform parent, string name, string prefabPath, bool active)
	{
		GameObject go = Object.Instantiate(Resources.Load(prefabPath)) as GameObject;
		go.name = name;
		go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}

	public void RemoveObject(GameObject go)
	{
		Object.Destroy(go);
	}
}
