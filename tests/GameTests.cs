/*
 * Each test resets the static engine state, builds a fresh scene and runs one frame so that Start
 * sets the static instances. It then plays through the menu buttons and Scene's Drag, Release and
 * Tap, lets two seconds of frames pass so coroutines finish, and checks the board text from Board,
 * card transforms and animations, labels, and the saved record.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	Scene s;

	public GameTests()
	{
		// Without the reset, objects from an earlier test would stay live and still get Start and
		// Update.
		EngineHost.Reset();
		s = Scene.Build();
		EngineHost.Frame(1 / 60f);
	}

	static void Settle()
	{
		EngineHost.Run(2);
	}

	void Swipe(float dx, float dy)
	{
		s.Drag(dx, dy);
		s.Release();
		Settle();
	}

	// The board's rows, joined by " / ".
	string Board()
	{
		return string.Join(" / ", Enumerable.Range(0, 4).Select(r => string.Join(" ", Enumerable.Range(0, 4).Select(c => s.Cell(r, c)))));
	}

	// A known board, in Board's form: the tutorial's start with its two cards, at (1,2) and (2,1),
	// replaced by the given ones, which must cover those cells; no guide steps and no spawns.
	void Layout(string board)
	{
		s.root.startGuide();
		GameObjectUtil.DestoryAllChildren(s.cardsRoot);
		s.map.inGuide = false;
		s.map.bornNewCard = false;
		// Removing "/ " turns "a b / c d" into "a b c d", so cells come row by row and index i is
		// row i / width, column i % width.
		string[] cells = board.Replace("/ ", "").Split(' ');
		for(int i = 0; i < cells.Length; i++)
		{
			if(cells[i] != ".")
			{
				// A cell's letter is found in " BRW", giving 1 for B, 2 for R and 3 for W, which
				// is used as the CardType; the digits after it are the value, so "W12" is a white
				// 12.
				s.map.AddCard((GameCard.CardType)" BRW".IndexOf(cells[i][0]), int.Parse(cells[i].Substring(1)), i / s.map.width, i % s.map.width, true);
			}
		}
		Settle();
	}

	GameCard CardAt(int row, int col)
	{
		return s.Cards().Single(c => c.row == row && c.col == col);
	}

	[Fact]
	public void NewGameFromTheMenuDealsNineCards()
	{
		s.root.startGame();
		Settle();
		var cards = s.Cards();
		Assert.Equal(9, cards.Select(c => c.row * 4 + c.col).Distinct().Count());
		// A new deal holds only default cards, whose value equals the type number: B1, R2 and W3.
		Assert.All(cards, c => Assert.Equal((int)c.type, c.cardValue));
		Assert.All(new[] { GameCard.CardType.Blue, GameCard.CardType.Red, GameCard.CardType.White }, t => Assert.True(cards.Count(c => c.type == t) >= 2));
		Assert.True(s.root.inGame);
		Assert.False(s.root.menu.activeSelf);
		Assert.True(s.title.activeSelf);
		Assert.Contains("TitleShow", s.title.animation.played);
	}

	[Fact]
	public void SwipeMovesEveryMovableCardOneCell()
	{
		Layout(". . . . / . . R2 . / . B1 . W3 / . . . .");
		Swipe(-150, 0);
		Assert.Equal(". . . . / . R2 . . / B1 . W3 . / . . . .", Board());
		// The expected positions fit x = col * 100 - 150 and y = 150 - row * 100, so row 2, column
		// 0 is (-150, -50).
		Assert.Equal(new Vector3(-150, -50, -10), CardAt(2, 0).transform.localPosition);
	}

	[Fact]
	public void MergesFollowTheCardRulesAndANewMaximumShows()
	{
		Layout("W6 W6 . . / R2 B1 W3 . / W3 W3 . . / W3 W6 . .");
		Swipe(-150, 0);
		// Row 0's twin W6 cards make W12; in row 1 the blue joins the red against the wall into W3
		// and the W3 follows; row 2 gives W6; row 3's W3 and W6 differ and stay put.
		Assert.Equal("W12 . . . / W3 W3 . . / W6 . . . / W3 W6 . .", Board());
		Assert.Equal(12, s.map.currentMaxValue);
		Assert.Contains("ShowMax", CardAt(0, 0).GetComponent<Animation>().played);
		Assert.DoesNotContain("ShowMax", CardAt(2, 0).GetComponent<Animation>().played);
	}

	[Fact]
	public void NewCardsComeInOnTheTrailingEdgeBlueRedWhite()
	{
		// On a board taller than it is wide, the trailing edge of an up swipe is row 4.
		s.map.height = 5;
		Layout(". . . . / . . R2 . / . B1 . . / . . . . / . . . .");
		s.map.bornNewCard = true;
		s.map.nextCardType = GameCard.CardType.Blue;
		foreach(string expected in new[] { "B1", "R2", "W3" })
		{
			Swipe(0, 150);
			// Each swipe brings in the type named by nextCardType, and the types go Blue, Red,
			// White and back to Blue.
			Assert.Equal(expected, Scene.Name(s.Cards().Single(c => c.row == 4)));
		}
		Assert.Equal(GameCard.CardType.Blue, s.map.nextCardType);
	}

	[Fact]
	public void AMoveThatChangesNothingSpawnsNothing()
	{
		// Every card is either against the left wall or behind a card it cannot merge with, so the
		// left swipe moves nothing.
		Layout(". . . . / W3 W6 R2 . / W3 B1 . . / . . . .");
		s.map.bornNewCard = true;
		Swipe(-150, 0);
		Assert.Equal(". . . . / W3 W6 R2 . / W3 B1 . . / . . . .", Board());
	}

	// Fills the last gap: after a left swipe the blue that comes in leaves no move.
	void FinishGame()
	{
		File.Delete("record.json");
		// The left swipe moves row 3 to "W6 W3 W6 .", and the blue that comes in at (3,3) leaves
		// no legal move.
		Layout("W3 W6 W3 W6 / W6 W3 W6 W3 / W3 W6 W3 W6 / . W6 W3 W6");
		s.map.titleShow();
		s.map.bornNewCard = true;
		s.map.nextCardType = GameCard.CardType.Blue;
		Swipe(-150, 0);
	}

	[Fact]
	public void AFullStuckBoardEndsTheGameAndSavesTheRecord()
	{
		FinishGame();
		Assert.Equal("W3 W6 W3 W6 / W6 W3 W6 W3 / W3 W6 W3 W6 / W6 W3 W6 B1", Board());
		Assert.True(s.map.isfinished);
		// The score works out as W3 = 3 and W6 = 9: each of the first three rows gives 24, row 3
		// gives 9 + 3 + 9 = 21, and 72 + 21 = 93, so the blue adds nothing.
		Assert.Equal("{\"cards\":[3,6,3,6,6,3,6,3,3,6,3,6,6,3,6,1],\"score\":93}", File.ReadAllText("record.json"));
		Assert.False(s.title.activeSelf);
		Assert.Equal(s.map.finishString_e, s.map.outPutLabel.text);
	}

	[Fact]
	public void TapsAfterTheEndCountTheScoreThenShowTheMenu()
	{
		TextWriter stdout = Console.Out;
		try
		{
			// The first pass runs with EndAdShow unset and the second with "true", so an
			// interstitial is expected only in the second.
			foreach(string endAdShow in new[] { null, "true" })
			{
				Environment.SetEnvironmentVariable("EndAdShow", endAdShow);
				StringWriter output = new StringWriter();
				Console.SetOut(output);
				FinishGame();
				s.Tap();
				// A tap before the count is done does nothing.
				s.Tap();
				Settle();
				Assert.Equal("93", s.map.outPutLabel.text);
				Assert.False(s.root.menu.activeSelf);
				s.Tap();
				// One frame after the last tap the menu shows, but all 16 cards are still there
				// until the following two seconds remove them.
				EngineHost.Frame(1 / 60f);
				Assert.True(s.root.menu.activeSelf);
				Assert.Equal(16, s.Cards().Count);
				Settle();
				Assert.Empty(s.Cards());
				Assert.False(s.root.inGame);
				Assert.Equal(endAdShow == "true", output.ToString().Contains("interstitial: default"));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("EndAdShow", null);
			Console.SetOut(stdout);
		}
	}

	[Fact]
	public void TheTutorialRunsItsStepsInOrder()
	{
		s.root.startGuide();
		Settle();
		Assert.Equal("Swipe anywhere to move them.", s.map.outPutLabel.text);
		const string walls = "Use the walls to add [0000ff]1[-] & [ff0000]2[-] together.";
		const string numbers = "New numbers appear when you move cards!";
		var turns = new (float dx, float dy, string label)[] {
			(-150, 0, "Swipe anywhere to move them."), (-150, 0, walls), (0, 150, walls), (0, 150, walls),
			(0, -150, "Auspicious!"), (0, -150, numbers), (0, -150, numbers), (0, -150, "3 + 3 = [ff0000]6") };
		foreach(var turn in turns)
		{
			Swipe(turn.dx, turn.dy);
			Assert.Equal(turn.label, s.map.outPutLabel.text);
		}
		Assert.False(s.wall.activeSelf);
	}

	[Fact]
	public void DragPreviewFollowsTheFingerSquashesBlockedCardsAndFlashesMerges()
	{
		Layout(". . . . / R2 B1 W3 . / W3 W6 . . / . . . .");
		s.Drag(-250, 0);
		// Movable cards follow the finger by at most one card.
		Assert.Equal(new Vector3(-150, 50, -10), CardAt(1, 1).transform.localPosition);
		Assert.Equal(new Vector3(-50, 50, -10), CardAt(1, 2).transform.localPosition);
		foreach(GameCard blocked in new[] { CardAt(1, 0), CardAt(2, 0), CardAt(2, 1) })
		{
			// Cards that cannot move are squashed to 1.1 by 0.95, compared to four decimal places.
			Assert.Equal(1.1f, blocked.transform.localScale.x, 4);
			Assert.Equal(0.95f, blocked.transform.localScale.y, 4);
		}
		// The blue on its way onto the red gets a flash; the white that only follows gets none.
		Assert.Equal(1, s.Flashes());
		s.Release();
		Settle();
		// Once the move settles, no flash objects are left under CardsRoot.
		Assert.Equal(0, s.Flashes());
	}

	[Fact]
	public void AShortDragHeldTooLongIsCancelledButAQuickFlickMoves()
	{
		s.root.startGuide();
		Settle();
		s.Drag(-20, 0);
		// The short drag is held for a full second before the finger lifts.
		EngineHost.Run(1);
		s.Release();
		Settle();
		Assert.Equal(". . . . / . . R2 . / . B1 . . / . . . .", Board());
		s.Drag(-20, 0);
		s.Release();
		Settle();
		Assert.Equal(". . . . / . R2 . . / B1 . . . / . . . .", Board());
	}
}
