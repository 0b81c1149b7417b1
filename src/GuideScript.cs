/*
 * Tutorial steps for the guide game that GameMap.initGuideGame starts; GameMap calls
 * GuideManager.UpdateStep after each move in guide mode. Each GuideStep subclass overrides some of
 * four hooks: startStep shows its hint on GameMap's label and sets spawning, UpdateStep reacts to
 * an update, checkStep reports whether the step's goal is met, and finishStep, where overridden,
 * hides the wall and prepares spawning for what follows. Every change goes through
 * GameMap.instance.
 */
using UnityEngine;

public class GuideStep
{
	/// <summary>
	/// GuideManager calls startStep once while this flag is set, and base.startStep clears it.
	/// </summary>
	public bool isNewStep = true;

	/// <summary>
	/// Defaults do no per-update work and report the goal and the finish as done at once.
	/// </summary>
	public virtual void UpdateStep()
	{
	}

	public virtual bool checkStep()
	{
		return true;
	}

	public virtual bool finishStep()
	{
		return true;
	}

	public virtual void startStep()
	{
		isNewStep = false;
	}
}

public class SwipeCard : GuideStep
{
	public override void startStep ()
	{
		base.startStep ();
		// Chinese system language gets the Chinese text, every other language the English one.
		if(UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
		{
			GameMap.instance.Output("滑屏让他们动起来。");
		}else{
			GameMap.instance.Output("Swipe anywhere to move them.");
		}
	}
}

public class ShowWall : GuideStep
{
	public override void startStep()
	{
		base.startStep ();
		if(UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
		{
			// [0000ff]..[-] and [ff0000] are NGUI colour tags for the label.
			GameMap.instance.Output("利用墙让[0000ff]1[-] 和 [ff0000]2[-]合体。");
		}
		else
		{
			GameMap.instance.Output("Use the walls to add [0000ff]1[-] & [ff0000]2[-] together.");
		}
	}

	public override bool checkStep ()
	{
		// Goal met once any card on the board holds 3.
		return GameMap.instance.hasCardValue(3);
	}

	public override bool finishStep ()
	{
		if(UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
		{
			GameMap.instance.Output("好样的!");
		}
		else
		{
			GameMap.instance.Output("Auspicious!");
		}
		GameMap.instance.ShowWall(false);
		return true;
	}
}

public class WillShowNewNumber : GuideStep
{
	public override void startStep ()
	{
		base.startStep ();
		if(UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
		{
			GameMap.instance.Output("当你移动卡片的时候新的数字就产生了。");
		}
		else
		{
			GameMap.instance.Output("New numbers appear when you move cards!");
		}
		// Turns spawning on, which initGuideGame left off, and makes the next spawn White.
		GameMap.instance.bornNewCard = true;
		GameMap.instance.nextCardType = GameCard.CardType.White;
	}
}

public class BornThree : GuideStep
{
	public override void startStep ()
	{
		base.startStep ();
		if(UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
		{
			GameMap.instance.Output("3 + 3 = [ff0000]6");
		}
		else
		{
			GameMap.instance.Output("3 + 3 = [ff0000]6");
		}
		// Stops spawning until finishStep turns it back on.
		GameMap.instance.bornNewCard = false;
	}

	public override bool checkStep ()
	{
		return GameMap.instance.hasCardValue(6);
	}

	public override bool finishStep ()
	{
		if(UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
		{
			GameMap.instance.Output("你做到了!");
		}
		else
		{
			GameMap.instance.Output("You're getting it!");
		}
		GameMap.instance.ShowWall(false);
		GameMap.instance.bornNewCard = true;
		GameMap.instance.nextCardType = GameCard.CardType.White;
		return true;
	}
}

public class LearnThreeAndHigher : GuideStep
{
	int bornCount = 0;

	public override void startStep ()
	{
		base.startStep ();
		if(UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
		{
			GameMap.instance.Output("3和3以上的数字只能与他们相同的数字合体。");
		}
		else
		{
			GameMap.instance.Output("Numbers 3 and higher will only add together [ff0000]if they are twins.");
		}
		GameMap.instance.bornNewCard = true;
		GameMap.instance.nextCardType = GameCard.CardType.White;
	}

	public override void UpdateStep ()
	{
		// White is forced again on each call because OnFinishMoveOK advances nextCardType after
		// every spawn.
		GameMap.instance.nextCardType = GameCard.CardType.White;
		bornCount ++;
		// The third call brings bornCount to 3 and stops spawning; the first two leave it on.
		if(bornCount > 2)
		{
			GameMap.instance.bornNewCard = false;
		}
	}

	public override bool checkStep ()
	{
		return GameMap.instance.hasCardValue(12);
	}
	
	public override bool finishStep ()
	{
		if(UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
		{
			GameMap.instance.Output("天才!");
		}
		else
		{
			GameMap.instance.Output("Fantastic!");
		}
		GameMap.instance.ShowWall(false);
		GameMap.instance.bornNewCard = true;
		GameMap.instance.nextCardType = GameCard.CardType.Red;
		return true;
	}
}

public class OneOnlyTwo : GuideStep
{
	int bornCount = 0;
	public override void startStep ()
	{
		base.startStep ();
		if(UnityEngine.Application.systemLanguage == SystemLanguage.Chinese)
		{
			GameMap.instance.Output("[0000ff]1[-] 只能与 [ff0000]2[-] 合体");
		}
		else
		{
			GameMap.instance.Output("[0000ff]1[-] will ONLY add with [ff0000]2");
		}
		GameMap.instance.bornNewCard = true;
	}

	public override void UpdateStep ()
	{
		// Each call forces Red again, since a spawn advances nextCardType.
		GameMap.instance.nextCardType = GameCard.CardType.Red;
		bornCount ++;
	}

	public override bool checkStep ()
	{
		// True from the fourth UpdateStep call on.
		return bornCount > 3;
	}

	public override bool finishStep ()
	{
		GameMap.instance.ShowWall(false);
		GameMap.instance.bornNewCard = true;
		GameMap.instance.nextCardType = GameCard.CardType.Blue;
		return true;
	}
}
