using UnityEngine;

public class GameObjectUtil {

	// Searches root's descendants depth first and returns the first object with that name.
	public static GameObject Find(Transform root, string name)
	{
		for(int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if(child.gameObject.name == name)
			{
				return child.gameObject;
			}
			GameObject found = Find(child, name);
			if(found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static void DestoryAllChildren(Transform root)
	{
		for(int i = 0; i < root.childCount; i++)
		{
			Object.Destroy(root.GetChild(i).gameObject);
		}
	}
}
