/*
 * Runs a sliding-card puzzle on a width by height grid stored row-major in cards, at index
 * row*width+col, where null means an empty cell. A drag flows through moveCard for the live
 * preview, then endMove and adjustData, which give each card its new row/col and merge target.
 * Update then polls every card's finishMove until all have settled and calls OnFinishMoveOK, which
 * rebuilds the array, merges, spawns the next card and starts mergeTime to test for game over and
 * snapshot currentData. The flags isInitOK, inAdjusting, inMerge and isfinished gate input through
 * inControl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMap : MonoBehaviour {
	public enum MoveDir{None, Up, Down, Left, Right}

	/// <summary>
	/// Set in Start; the guide steps and the move code reach the map through it.
	/// </summary>
	public static GameMap instance;

	public int width;

	public int height;

	/// <summary>
	/// Size of one grid cell in local units; with mapWidth and mapHeight it fixes each cell centre,
	/// e.g. cardWidth 100 and mapWidth 400 put column 0 at x -150 and column 3 at x 150.
	/// </summary>
	public float cardWidth;

	public float cardHeight;

	public float mapWidth;

	public float mapHeight;

	/// <summary>
	/// Between adjustData and OnFinishMoveOK a card's row/col already name its new cell while it
	/// still sits in its old slot here.
	/// </summary>
	GameCard[] cards;

	bool adding;

	Transform cardsRoot;

	public float cardMergeTime = 0.15f;

	public float cardLerpSpeed = 0.5f;

	/// <summary>
	/// Preview highlights keyed by the moving card's array index, created lazily in moveCard and
	/// all returned to the pool in endMove.
	/// </summary>
	Dictionary<int, GameObject> mergeEffects = new Dictionary<int, GameObject>();

	public UILabel outPutLabel;

	public GameObject effectCamera;

	public GameObject title;

	public bool inGuide;

	public bool isfinished;

	public bool isScoreShown;

	public bool isScoreShowOK;

	public GameCard.CardType nextCardType;

	public JSONObject currentData;

	public GameObject wall;

	public bool inControl
	{
		get{
			return isInitOK && !inAdjusting && !inMerge && !adding && !isfinished;
		}
	}

	int _currentMaxValue = 6;

	public int currentMaxValue
	{
		get{
			return _currentMaxValue;
		}
		set{
			_currentMaxValue = value;
			OnSetValue();
		}
	}

	/// <summary>
	/// Creates a card from the prefab for type, stores it in its grid slot and puts it at the cell
	/// centre with zero scale so it can grow in; a value of 0 or less (callers pass -1) keeps the
	/// prefab's own value. Only the non-init path starts CardInGameShow; init cards are scaled up
	/// later by showInit or by OnFinishMoveOK.
	/// </summary>
	public void AddCard(GameCard.CardType type, int value, int row, int col, bool isInit)
	{
		GameObject card = null;
		switch(type)
		{
			case GameCard.CardType.Blue:
				card = ObjPoolManager.mSingleInstance.CreateGameObjectFromPrefabNoPool(cardsRoot, "OneCard", "Prefabs/Blue", true);
				break;
			case GameCard.CardType.Red:
				card = ObjPoolManager.mSingleInstance.CreateGameObjectFromPrefabNoPool(cardsRoot, "OneCard", "Prefabs/Red", true);
				break;
			case GameCard.CardType.White:
				card = ObjPoolManager.mSingleInstance.CreateGameObjectFromPrefabNoPool(cardsRoot, "OneCard", "Prefabs/White", true);
				break;
		}

		GameCard gc = card.GetComponent<GameCard>();
		gc.row = row;
		gc.col = col;
		// Callers choose an empty cell first; any reference already in the slot is simply
		// replaced.
		cards[row * width + col] = gc;
		if(value > 0)
		{
			gc.SetValue(value);
		}
		if(isInit)
		{
			float dx = col * cardWidth - 0.5f * mapWidth + 0.5f * cardWidth;
			// Rows grow downward while y grows upward, hence the minus: with cardHeight 100 and
			// mapHeight 400, row 0 sits at y 150.
			float dy = -row * cardHeight + 0.5f * mapHeight - 0.5f * cardHeight;
			card.transform.localPosition = new Vector3(dx, dy, -10);
			card.transform.localScale = new Vector3(0,0,1);
		}
		else
		{
			float dx = col * cardWidth - 0.5f * mapWidth + 0.5f * cardWidth;
			float dy = -row * cardHeight + 0.5f * mapHeight - 0.5f * cardHeight;
			card.transform.localPosition = new Vector3(dx, dy, -10);
			card.transform.localScale = new Vector3(0,0,1);
			card.gameObject.animation.Play("CardInGameShow");
		}
	}

	public void OnSetValue()
	{
		StartCoroutine(playHappyAnimation());
	}

	public void Output(string msg)
	{
		outPutLabel.text = msg;
	}

	public bool hasCardValue(int v)
	{
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] == null)
			{
				continue;
			}
			if(cards[i].cardValue == v)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Queues ShowMax on each card equal to currentMaxValue, 0.1 s apart; the slot is checked again
	/// after every wait because a move may have emptied it meanwhile.
	/// </summary>
	IEnumerator playHappyAnimation()
	{
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] == null)
			{
				continue;
			}
			if(cards[i].cardValue == currentMaxValue)
			{
				yield return new WaitForSeconds(0.1f);
				if(cards[i] == null)
				{
					continue;
				}
				if(cards[i].gameObject.animation == null)
				{
					continue;
				}
				cards[i].gameObject.animation.PlayQueued("ShowMax");
			}
		}
	}

	public void showScore()
	{
		// isScoreShown is set at once, isScoreShowOK only after the coroutine has counted every
		// cell.
		isScoreShown = true;
		StartCoroutine(showScoreImpl());
	}

	public void ShowWall(bool show)
	{
		NGUITools.SetActive(wall, show);
	}

	/// <summary>
	/// Adds each cell's score to a running total shown on outPutLabel, one cell per 0.1 s, so a 4
	/// by 4 grid takes 1.6 s.
	/// </summary>
	IEnumerator showScoreImpl()
	{
		int score = 0;
		for(int i = 0; i < cards.Length; i++)
		{
			cards[i].showScore();
			score += cards[i].getScore();
			outPutLabel.text = score.ToString();
			yield return new WaitForSeconds(0.1f);
		}
		isScoreShowOK = true;
	}

	/// <summary>
	/// Starts a normal game: nine cards (two each of the types cast from 1, 2 and 3, plus three
	/// random ones) go to random empty cells, then every state flag is reset.
	/// </summary>
	public void initGame()
	{
		GameObjectUtil.DestoryAllChildren(cardsRoot);
		cards = new GameCard[width * height];
		int[] inits = new int[]{1,1,2,2,3,3,UnityEngine.Random.Range(1,4),UnityEngine.Random.Range(1,4),UnityEngine.Random.Range(1,4)};
		for(int i = 0; i < inits.Length; i++)
		{
			int row, col;
			// Draws cells until an empty one turns up, so the grid needs at least nine cells or
			// this loop cannot end.
			do{
				row = UnityEngine.Random.Range(0, height);
				col = UnityEngine.Random.Range(0, width);
			}while(!isEmpty(row, col));
			AddCard((GameCard.CardType)inits[i], -1, row, col, true);
		}
		StartCoroutine(showInit());
		isInitOK = true;
		inAdjusting = false;
		inMerge = false;
		noChange = false;
		isfinished = false;
		isScoreShown = false;
		isScoreShowOK = false;
		bornNewCard = true;
		inGuide = false;
		// Goes through the setter, so ShowMax is queued for any starting card that already holds
		// 6.
		currentMaxValue = 6;
		nextCardScale = Vector3.zero;
		// Random.Range with int bounds excludes the upper one, so this picks 1, 2 or 3.
		nextCardType = (GameCard.CardType)(UnityEngine.Random.Range(1,4));
		if(!NGUITools.GetActive(title))
		{
			NGUITools.SetActive(title, true);
			StartCoroutine(showTitle());
		}
		// A null currentData makes Update take a fresh snapshot once play can start.
		currentData = null;
	}

	/// <summary>
	/// Tutorial setup: two fixed cards, no spawning until a guide step turns bornNewCard back on,
	/// and GuideManager starts only after all flags are set.
	/// </summary>
	public void initGuideGame()
	{
		GameObjectUtil.DestoryAllChildren(cardsRoot);
		cards = new GameCard[width * height];
		AddCard(GameCard.CardType.Blue, -1, 2, 1, true);
		AddCard(GameCard.CardType.Red, -1, 1, 2, true);
		StartCoroutine(showInit());
		isInitOK = true;
		inAdjusting = false;
		inMerge = false;
		noChange = false;
		isfinished = false;
		isScoreShown = false;
		isScoreShowOK = false;
		bornNewCard = false;
		inGuide = true;
		currentMaxValue = 6;
		nextCardScale = Vector3.zero;
		nextCardType = (GameCard.CardType)(UnityEngine.Random.Range(1,4));
		GuideManager.instance.init();
		GuideManager.instance.UpdateStep();
		currentData = null;
	}

	IEnumerator showTitle()
	{
		yield return new WaitForSeconds(0.1f);
		title.animation.PlayQueued("TitleShow");
	}

	public void titleShow()
	{
		if(!NGUITools.GetActive(title))
		{
			NGUITools.SetActive(title, true);
			StartCoroutine(showTitle());
		}
	}

	/// <summary>
	/// Returns every card to the pool and clears isInitOK, so inControl stays false and Update
	/// records nothing until a new game is set up.
	/// </summary>
	public void clearGame()
	{
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] != null)
			{
				ObjPoolManager.mSingleInstance.RemoveObject(cards[i].gameObject);
			}
			cards[i] = null;
		}
		outPutLabel.text = string.Empty;
		isInitOK = false;
		inAdjusting = false;
		inMerge = false;
		noChange = false;
		isfinished = false;
		isScoreShown = false;
		isScoreShowOK = false;
		UIRootManager.instance.inGame = false;
	}

	IEnumerator showInit()
	{
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] != null)
			{
				cards[i].gameObject.animation.Play("CardShow");
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	bool isEmpty(int row, int col)
	{
		return cards[row * width + col] == null;
	}

	/// <summary>
	/// Gives the first empty cell in row-major order, e.g. width 4 and index 6 give row 1, col 2; a
	/// full grid yields -1, -1 and false.
	/// </summary>
	public bool findEmpty(out int row, out int col)
	{
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] == null)
			{
				row = i / width;
				col = i % width;
				return true;
			}
		}
		row = -1;
		col = -1;
		return false;
	}

	/// <summary>
	/// Drag preview, called with the finger offset while moveDir is set: blocked cards are squashed
	/// in place, movable ones are drawn at their cell plus delta above the rest, and a stretched
	/// highlight sits halfway between a card and the card it would merge into. Nothing in the grid
	/// changes here.
	/// </summary>
	public void moveCard(Vector3 delta)
	{
		Vector3 cantMoveScale = cardCantMoveScale(delta, moveDir);
		nextCardScale = getNextCardScale(delta);
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] == null)
			{
				continue;
			}
			if(!canMove(cards[i], instance.moveDir))
			{
				cards[i].transform.localScale = cantMoveScale;
			}
			else
			{
				float dx = cards[i].col * cardWidth - 0.5f * mapWidth + 0.5f * cardWidth;
				float dy = -cards[i].row * cardHeight + 0.5f * mapHeight - 0.5f * cardHeight;
				cards[i].transform.localPosition = new Vector3(dx + delta.x, dy + delta.y, -10);
				cards[i].upperDepth();
				if(cards[i].type != GameCard.CardType.White)
				{
					int targetRow, targetCol;
					getMoveTarget(cards[i], moveDir, out targetRow, out targetCol);
					// A highlight appears only when the neighbour ahead stays put and
					// GameCard.canMerge accepts the pair; White cards never get one.
					if(cards[targetRow * width + targetCol] != null && canMerge(cards[i], targetRow, targetCol, moveDir))
					{
						if(!mergeEffects.ContainsKey(i))
						{
							GameObject go = ObjPoolManager.mSingleInstance.CreateGameObjectFromPrefabNoPool(cardsRoot, "Effect", "Prefabs/OnlyWhite", true);
							mergeEffects.Add(i, go);
						}
						mergeEffects[i].transform.localPosition = (cards[i].transform.localPosition + cards[targetRow * width + targetCol].transform.localPosition) * 0.5f;
						mergeEffects[i].transform.localScale = cardEffectScale(delta, moveDir);
					}
				}
			}
		}
	}

	/// <summary>
	/// Stretches along the drag axis by the fraction of a cell dragged and keeps 1 across it, e.g.
	/// an upward drag of 30 on 100-unit cells gives (1, 0.3, 1).
	/// </summary>
	Vector3 cardEffectScale(Vector3 delta, MoveDir dir)
	{
		float dx = Mathf.Abs(delta.x) / cardWidth;
		float dy = Mathf.Abs(delta.y) / cardHeight;
		if(dir == MoveDir.Down || dir == MoveDir.Up)
		{
			dx = 1;
		}
		else if(dir == MoveDir.Left || dir == MoveDir.Right)
		{
			dy = 1;
		}

		return new Vector3(dx, dy, 1);
	}

	public Vector3 nextCardScale = Vector3.zero;

	/// <summary>
	/// Uniform scale equal to the larger drag fraction, e.g. 40 across and 70 up on 100-unit cells
	/// give 0.7.
	/// </summary>
	Vector3 getNextCardScale(Vector3 delta)
	{
		float dx = Mathf.Abs(delta.x) / cardWidth;
		float dy = Mathf.Abs(delta.y) / cardHeight;
		float scale = Mathf.Max(dx, dy);
		return new Vector3(scale, scale, 1);
	}

	/// <summary>
	/// Squash for blocked cards: half a cell up or down gives x 1 - 0.05*0.5 = 0.975 and y 1 +
	/// 0.1*0.5 = 1.05, and horizontal drags swap the axes. With MoveDir.None both stay raw drag
	/// fractions.
	/// </summary>
	Vector3 cardCantMoveScale(Vector3 delta, MoveDir dir)
	{
		float dx = Mathf.Abs(delta.x) / cardWidth;
		float dy = Mathf.Abs(delta.y) / cardHeight;
		if(dir == MoveDir.Down || dir == MoveDir.Up)
		{
			// dx is derived from dy before dy is overwritten, so both lines use the raw fraction.
			dx = 1 - 0.05f * dy;
			dy = 1 + 0.1f * dy;
		}
		else if(dir == MoveDir.Left || dir == MoveDir.Right)
		{
			dy = 1 - 0.05f * dx;
			dx = 1 + 0.1f * dx;
		}

		return new Vector3(dx, dy, 1);
	}

	/// <summary>
	/// Fraction of a cell a drag must reach on either axis to count as a full swipe.
	/// </summary>
	public float moveCardDeltaPos = 0.5f;

	/// <summary>
	/// Seconds after which a short drag counts as cancelled instead of a quick flick.
	/// </summary>
	public float moveCardDeltaTime = 0.5f;

	/// <summary>
	/// Ends a drag: a short drag (under 50 units on 100-unit cells with the default 0.5) held
	/// longer than moveCardDeltaTime cancels, anything else applies the move through adjustData.
	/// Either way inAdjusting is set so Update waits for the cards to settle, and noChange stays
	/// true unless adjustData finds a card that changes cell.
	/// </summary>
	public void endMove(Vector3 delta, float time)
	{
		foreach(KeyValuePair<int, GameObject> kvp in mergeEffects)
		{
			ObjPoolManager.mSingleInstance.RemoveObject(kvp.Value);
		}
		mergeEffects.Clear();
		if(Mathf.Abs(delta.x) < cardWidth * moveCardDeltaPos && Mathf.Abs(delta.y) < cardHeight * moveCardDeltaPos)
		{
			if(time > moveCardDeltaTime)
			{
				noChange = true;
				for(int i = 0; i < cards.Length; i++)
				{
					if(cards[i] != null)
						cards[i].lowerDepth();
				}
			}
			else
			{
				noChange = true;
				adjustData();
			}
		}
		else
		{
			noChange = true;
			adjustData();
		}
		inAdjusting = true;
		nextCardScale = Vector3.zero;
	}

	/// <summary>
	/// Two passes: every target and merge target is worked out while all row/col fields still hold
	/// the old cells, because canMove follows neighbours' row/col recursively; updating a card in
	/// the first pass would change the answers for cards behind it.
	/// </summary>
	void adjustData()
	{
		int[] targetRows = new int[width * height];
		int[] targetCols = new int[width * height];
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] != null)
			{
				int r, c;
				getMoveTarget(cards[i], instance.moveDir, out r, out c);
				targetRows[i] = r;
				targetCols[i] = c;
				GameCard tg = getMergeTarget(cards[i], instance.moveDir);
				cards[i].mergeTarget = tg;
				// Clears the squash or stretch left by moveCard.
				cards[i].transform.localScale = Vector3.one;
				if(tg == null)
				{
					cards[i].lowerDepth();
				}
			}
		}
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] != null)
			{
				if(cards[i].row != targetRows[i])
				{
					noChange = false;
				}
				if(cards[i].col != targetCols[i])
				{
					noChange = false;
				}
				cards[i].row = targetRows[i];
				cards[i].col = targetCols[i];
			}
		}
	}

	/// <summary>
	/// Every card's finishMove is called each frame, even after one has reported not done, because
	/// its result is evaluated before the &amp;&amp;.
	/// </summary>
	bool finishMove()
	{
		bool result = true;
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] != null)
			{
				bool cardFinished = cards[i].finishMove();
				result = result && cardFinished;
			}
		}
		return result;
	}

	void OnFinishMoveOK()
	{
		// No card changed cell, so the grid, spawning and the game-over check are all skipped.
		if(noChange)
		{
			moveDir = MoveDir.None;
			return;
		}
		// The array is emptied and refilled from each card's new row/col. When two cards land on
		// one cell the mover, which holds a mergeTarget, takes the slot, and the stuck target
		// (whose own mergeTarget is null) drops out, so only the mover's mergeCard runs below.
		List<GameCard> removeCards = new List<GameCard>();
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] != null)
			{
				removeCards.Add(cards[i]);
			}
			cards[i] = null;
		}

		for(int i = 0; i < removeCards.Count; i++)
		{
			GameCard c = removeCards[i];
			if(cards[c.row * width + c.col] == null)
			{
				cards[c.row * width + c.col] = c;
			}
			else if(c.mergeTarget != null)
			{
				cards[c.row * width + c.col] = c;
			}
		}

		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] != null && cards[i].mergeTarget != null)
			{
				cards[i].mergeCard();
			}
		}

		if(bornNewCard)
		{
			List<Vector2> empty = getEmptyPos();
			if(empty.Count > 0)
			{
				int ep = UnityEngine.Random.Range(0, empty.Count);
				int newRow = (int)empty[ep].x;
				int newCol = (int)empty[ep].y;
				if(nextCardType == GameCard.CardType.White)
				{
					// Integer division first, then log base 2 minus 4, clamped at 0, then a random
					// exponent 0..n: max 6 gives 0 and always 3, while max 96 gives 96/3 = 32, log
					// 5, n 1, so 3 or 6.
					int n = (int)Mathf.Log(currentMaxValue / 3, 2);
					Debug.Log("-------------------------------n == " + n);
					n = n - 4;
					if(n < 0)
					{
						n = 0;
					}
					n = UnityEngine.Random.Range(0, n + 1);
					int newNum = (int)(Mathf.Pow(2, n) * 3);
					AddCard(nextCardType, newNum, newRow, newCol, true);
				}
				else
				{
					AddCard(nextCardType, -1, newRow, newCol, true);
				}

				// Advances to the next enum value, wrapping past White back to Blue.
				int next = (int)nextCardType + 1;
				if(next > (int)GameCard.CardType.White)
				{
					nextCardType = GameCard.CardType.Blue;
				}
				else
				{
					nextCardType = (GameCard.CardType)next;
				}

				GameCard nc = cards[newRow * width + newCol];
				nc.flyIn = true;
				float dx = newCol * cardWidth - 0.5f * mapWidth + 0.5f * cardWidth;
				float dy = -newRow * cardHeight + 0.5f * mapHeight - 0.5f * cardHeight;
				// The new card starts ten cells out on the side it enters from, e.g. after an
				// upward move ten rows below its cell; flyIn is left for GameCard to act on.
				switch(moveDir)
				{
					case MoveDir.Up:
						dy = dy - 10 * cardHeight;
						break;
					case MoveDir.Down:
						dy = dy + 10 * cardHeight;
						break;
					case MoveDir.Left:
						dx = dx + 10 * cardWidth;
						break;
					case MoveDir.Right:
						dx = dx - 10 * cardWidth;
						break;
				}
				nc.transform.localPosition = new Vector3(dx, dy, -10);
				nc.transform.localScale = Vector3.one;
			}
		}
		inMerge = true;
		noChange = true;
		StartCoroutine(mergeTime());
	}

	/// <summary>
	/// After 0.1 s ends the merge pause and tests for game over, which needs every cell filled and
	/// no card able to move in any of the four directions. State is recorded after every move but
	/// saved through UIRootManager only on game over.
	/// </summary>
	IEnumerator mergeTime()
	{
		yield return new WaitForSeconds(0.1f);
		inMerge = false;
		moveDir = MoveDir.None;
		bool isFinished = true;
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] == null)
			{
				isFinished = false;
				break;
			}

			if(canMove(cards[i], MoveDir.Up))
			{
				isFinished = false;
				break;
			}
			if(canMove(cards[i], MoveDir.Down))
			{
				isFinished = false;
				break;
			}
			if(canMove(cards[i], MoveDir.Left))
			{
				isFinished = false;
				break;
			}
			if(canMove(cards[i], MoveDir.Right))
			{
				isFinished = false;
				break;
			}
		}
		recordData();
		if(isFinished)
		{
			UIRootManager.instance.saveRecord(currentData);
			isfinished = true;
			StartCoroutine(hideTitle());
		}
		if(inGuide)
		{
			GuideManager.instance.UpdateStep();
		}
	}

	/// <summary>
	/// Fills currentData in place: "cards" lists every cell in row-major order, an empty JSONObject
	/// for a blank cell and the card value otherwise, and "score" is the sum of getScore over all
	/// cards.
	/// </summary>
	void recordData()
	{
		if(currentData == null)
		{
			currentData = new JSONObject();
		}
		if(currentData.HasField("cards"))
		{
			currentData["cards"].list.Clear();
		}
		else
		{
			currentData.AddField("cards", new JSONObject());
		}
		int score = 0;
		for(int i = 0; i < cards.Length; i++)
		{
			if(cards[i] == null)
			{
				currentData["cards"].Add(new JSONObject());
			}
			else
			{
				currentData["cards"].Add(new JSONObject(cards[i].cardValue));
				score += cards[i].getScore();
			}
		}
		if(!currentData.HasField("score"))
		{
			currentData.AddField("score", new JSONObject(score));
		}
		else
		{
			currentData.SetField("score", new JSONObject(score));
		}

	}

	/// <summary>
	/// Waits 0.5 s for TitleHide before hiding the title and showing the finish text for the system
	/// language.
	/// </summary>
	IEnumerator hideTitle()
	{
		title.animation.PlayQueued("TitleHide");
		yield return new WaitForSeconds(0.5f);
		NGUITools.SetActive(title, false);
		if(Application.systemLanguage == SystemLanguage.Chinese)
		{
			outPutLabel.text = finishString_c;
		}
		else
		{
			outPutLabel.text = finishString_e;
		}
	}

	public string finishString_e = string.Empty;

	public string finishString_c = string.Empty;

	/// <summary>
	/// True only if the target cell is filled, the card there cannot itself move on in dir, and
	/// GameCard.canMerge accepts the pair.
	/// </summary>
	bool canMerge(GameCard card, int targetRow, int targetCol, MoveDir dir)
	{
		if(cards[targetRow * width + targetCol] == null)
		{
			return false;
		}
		if(canMove(cards[targetRow * width + targetCol], dir))
		{
			return false;
		}
		return card.canMerge(cards[targetRow * width + targetCol]);
	}

	public bool bornNewCard = true;

	/// <summary>
	/// New cards enter on the edge opposite the move: bottom row after Up, row 0 after Down, last
	/// column after Left, column 0 after Right. Vector2 carries row in x and col in y; MoveDir.None
	/// leaves the list empty, so nothing spawns.
	/// </summary>
	List<Vector2> getEmptyPos()
	{
		List<Vector2> empty = new List<Vector2>();
		switch(moveDir)
		{
			case MoveDir.Up:
				{
					int r = height - 1;
					for(int i = 0; i < width; i++)
					{
						if(cards[r * width + i] == null)
						{
							empty.Add(new Vector2(r, i));
						}
					}
				}
				break;
			case MoveDir.Down:
				{
					int r = 0;
					for(int i = 0; i < width; i++)
					{
						if(cards[r * width + i] == null)
						{
							empty.Add(new Vector2(r, i));
						}
					}
				}
				break;
			case MoveDir.Left:
				{
					int c = width - 1;
					for(int i = 0; i < height; i++)
					{
						if(cards[i * width + c] == null)
						{
							empty.Add(new Vector2(i, c));
						}
					}
				}
				break;
			case MoveDir.Right:
				{
					int c = 0;
					for(int i = 0; i < height; i++)
					{
						if(cards[i * width + c] == null)
						{
							empty.Add(new Vector2(i, c));
						}
					}
				}
				break;
		}
		return empty;
	}

	/// <summary>
	/// Returns the neighbour ahead only when it stays put and accepts a merge; a wall, an empty
	/// cell or a neighbour that moves on gives null.
	/// </summary>
	GameCard getMergeTarget(GameCard card, MoveDir dir)
	{
		int row = card.row;
		int col = card.col;
		switch(dir)
		{
			case MoveDir.Up:
				if(row == 0)
				{
					return null;
				}
				if(!isEmpty(row - 1, col))
				{
					if(canMove(cards[(row - 1) * width + col], dir))
					{
						return null;
					}
					if(canMerge(card, row - 1, col, dir))
					{
						return cards[(row - 1) * width + col];
					}
				}
				break;
			case MoveDir.Down:
				if(row == height - 1)
				{
					return null;
				}
				if(!isEmpty(row + 1, col))
				{
					if(canMove(cards[(row + 1) * width + col], dir))
					{
						return null;
					}
					if(canMerge(card, row + 1, col, dir))
					{
						return cards[(row + 1) * width + col];
					}
				}
				break;
			case MoveDir.Left:
				if(col == 0)
				{
					return null;
				}
				if(!isEmpty(row, col - 1))
				{
					if(canMove(cards[row * width + col - 1], dir))
					{
						return null;
					}
					if(canMerge(card, row, col - 1, dir))
					{
						return cards[row * width + col - 1];
					}
				}
				break;
			case MoveDir.Right:
				if(col == width - 1)
				{
					return null;
				}
				if(!isEmpty(row, col + 1))
				{
					if(canMove(cards[row * width + col + 1], dir))
					{
						return null;
					}
					if(canMerge(card, row, col + 1, dir))
					{
						return cards[row * width + col + 1];
					}
				}
				break;
		}
		return null;
	}

	/// <summary>
	/// One cell in dir when canMove allows it, otherwise the card's own cell, so a card moves at
	/// most one cell per swipe.
	/// </summary>
	void getMoveTarget(GameCard card, MoveDir dir, out int targetRow, out int targetCol)
	{
		int row = card.row;
		int col = card.col;
		targetRow = row;
		targetCol = col;
		if(canMove(card, dir))
		{
			switch(dir)
			{
				case MoveDir.Up:
					targetRow = row - 1;
					targetCol = col;
					break;
				case MoveDir.Down:
					targetRow = row + 1;
					targetCol = col;
					break;
				case MoveDir.Left:
					targetRow = row;
					targetCol = col - 1;
					break;
				case MoveDir.Right:
					targetRow = row;
					targetCol = col + 1;
					break;
			}
		}
	}
	
	/// <summary>
	/// A card may step in dir unless it is at that wall or the neighbour ahead is filled, stays put
	/// and cannot merge. The check recurses toward the wall: in a column of three touching the top
	/// wall where no pair merges, all report false for Up, but if the middle one merges into the
	/// top, the bottom one moves too. MoveDir.None always gives true.
	/// </summary>
	bool canMove(GameCard card, MoveDir dir)
	{
		int row = card.row;
		int col = card.col;
		switch(dir)
		{
			case MoveDir.Up:
				if(row == 0)
				{
					return false;
				}
				if(!isEmpty(row - 1, col))
				{
					if(canMove(cards[(row - 1) * width + col], dir))
					{
						return true;
					}

					if(!canMerge(card, row - 1, col, dir))
					{
						return false;
					}
				}
				break;
			case MoveDir.Down:
				if(row == height - 1)
				{
					return false;
				}
				if(!isEmpty(row + 1, col))
				{
					if(canMove(cards[(row + 1) * width + col], dir))
					{
						return true;
					}
					
					if(!canMerge(card, row + 1, col, dir))
					{
						return false;
					}
				}
				break;
			case MoveDir.Left:
				if(col == 0)
				{
					return false;
				}
				if(!isEmpty(row, col - 1))
				{
					if(canMove(cards[row * width + col - 1], dir))
					{
						return true;
					}
					
					if(!canMerge(card, row, col - 1, dir))
					{
						return false;
					}
				}
				break;
			case MoveDir.Right:
				if(col == width - 1)
				{
					return false;
				}
				if(!isEmpty(row, col + 1))
				{
					if(canMove(cards[row * width + col + 1], dir))
					{
						return true;
					}
					
					if(!canMerge(card, row, col + 1, dir))
					{
						return false;
					}
				}
				break;
		}
		return true;
	}

	/// <summary>
	/// cardsRoot is found here, so AddCard and initGame depend on Start having run first.
	/// </summary>
	void Start () {
		instance = this;
		if(ObjPoolManager.mSingleInstance == null)
		{
			new ObjPoolManager();
		}
		cardsRoot = GameObjectUtil.Find(transform, "CardsRoot").transform;

		isInitOK = false;
	}

	bool isInitOK;

	bool inAdjusting;

	bool inMerge;

	bool noChange;

	public MoveDir moveDir = MoveDir.None;

	/// <summary>
	/// Takes the first snapshot once play is under way and no move is running, then, while
	/// inAdjusting, polls finishMove each frame until every card has settled.
	/// </summary>
	void Update () {
		if(UIRootManager.instance.inGame && currentData == null && inControl)
		{
			currentData = new JSONObject();
			currentData.type = JSONObject.Type.ARRAY;
			recordData();
		}

		if(inAdjusting)
		{
			bool finish = finishMove();
			if(finish)
			{
				inAdjusting = false;
				OnFinishMoveOK();
			}
		}
	}
}
