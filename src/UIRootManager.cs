using UnityEngine;
using System.IO;

public class UIRootManager : MonoBehaviour {

	public static UIRootManager instance;

	public GameObject menu;

	public bool inGame;

	void Start () {
		instance = this;
	}

	// The menu's play button.
	public void startGame()
	{
		NGUITools.SetActive(menu, false);
		inGame = true;
		GameMap.instance.initGame();
	}

	// The menu's tutorial button.
	public void startGuide()
	{
		NGUITools.SetActive(menu, false);
		inGame = true;
		GameMap.instance.initGuideGame();
	}

	public void showMenu()
	{
		NGUITools.SetActive(menu, true);
	}

	// Keeps the board and score of the game just finished in record.json.
	public void saveRecord(JSONObject record)
	{
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "record.json"), record.ToString());
	}
}
