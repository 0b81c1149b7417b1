// Stand-in for the NGUI widgets the scripts use: a label and a sprite hold what they would draw
// (text, colour, depth), and NGUITools turns objects on and off. Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
	public int depth;
}

public class UISprite : MonoBehaviour
{
	public Color color = new Color(1, 1, 1);
	public int depth;
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}
}
