using System.Collections.Generic;
using UnityEngine;

// The scene and card prefabs that the Unity project would hold, built in code.
public class Scene
{
	public GameMap map;
	public Transform cardsRoot;
	public GameObject board;
	public UIRootManager root;
	public GameObject title;
	public GameObject wall;

	public static Scene Build()
	{
		AddCardPrefab<BlueCard>("Prefabs/Blue");
		AddCardPrefab<RedCard>("Prefabs/Red");
		AddCardPrefab<WhiteCard>("Prefabs/White");
		GameObject flash = new GameObject("OnlyWhite");
		flash.AddComponent<UISprite>();
		flash.SetActive(false);
		Resources.Add("Prefabs/OnlyWhite", flash);

		Scene s = new Scene();
		GameObject mapObject = new GameObject("GameMap");
		s.map = mapObject.AddComponent<GameMap>();
		s.map.width = 4;
		s.map.height = 4;
		s.map.cardWidth = 100;
		s.map.cardHeight = 100;
		s.map.mapWidth = 400;
		s.map.mapHeight = 400;
		s.map.finishString_e = "No more moves. Tap to count the score.";
		s.map.finishString_c = "没有可以移动的了，点击计算分数。";
		s.cardsRoot = new GameObject("CardsRoot").transform;
		s.cardsRoot.parent = mapObject.transform;
		s.map.outPutLabel = new GameObject("Output").AddComponent<UILabel>();
		s.title = s.map.title = new GameObject("Title");
		s.title.AddComponent<Animation>();
		s.title.SetActive(false);
		s.wall = s.map.wall = new GameObject("Wall");

		s.board = new GameObject("Board");
		s.board.AddComponent<GameInput>();
		s.root = new GameObject("UIRoot").AddComponent<UIRootManager>();
		s.root.menu = new GameObject("Menu");
		new GameObject("Guide").AddComponent<GuideManager>();
		return s;
	}

	// What NGUI sends for a finger that goes down and moves by (dx, dy): OnPress at the start,
	// then OnDrag samples a frame apart. The finger stays down.
	public void Drag(float dx, float dy)
	{
		Vector3 start = new Vector3(300, 300, 0);
		Input.mouseHeld = true;
		Input.mousePosition = start;
		board.SendMessage("OnPress");
		for(int i = 1; i <= 5; i++)
		{
			EngineHost.Frame(1 / 60f);
			Input.mousePosition = start + new Vector3(dx, dy, 0) * (i / 5f);
			board.SendMessage("OnDrag");
		}
	}

	// The finger lifts: OnPress, then the button is up.
	public void Release()
	{
		board.SendMessage("OnPress");
		Input.mouseHeld = false;
	}

	public void Tap()
	{
		board.SendMessage("OnClick");
	}

	// The live cards under CardsRoot.
	public List<GameCard> Cards()
	{
		List<GameCard> cards = new List<GameCard>();
		for(int i = 0; i < cardsRoot.childCount; i++)
		{
			GameCard card = cardsRoot.GetChild(i).GetComponent<GameCard>();
			if(card != null)
			{
				cards.Add(card);
			}
		}
		return cards;
	}

	public static string Name(GameCard card)
	{
		return card.type.ToString().Substring(0, 1) + card.cardValue;
	}

	// What a cell shows: "." or the card's type letter and value, such as "B1" or "W12".
	public string Cell(int row, int col)
	{
		GameCard card = Cards().Find(c => c.row == row && c.col == col);
		return card == null ? "." : Name(card);
	}

	public int Flashes()
	{
		return cardsRoot.childCount - Cards().Count;
	}

	static void AddCardPrefab<T>(string path) where T : GameCard, new()
	{
		GameObject card = new GameObject("Card");
		card.AddComponent<UISprite>();
		card.AddComponent<Animation>();
		card.AddComponent<T>();
		GameObject value = new GameObject("Value");
		value.AddComponent<UILabel>();
		value.transform.parent = card.transform;
		card.SetActive(false);
		Resources.Add(path, card);
	}
}
