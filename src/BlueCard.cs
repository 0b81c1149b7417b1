/*
 * Defines the blue card, which defaults to value 1 and merges only with red cards. A merge leaves
 * a white card of value 3 in this card's cell, and its score reveal replays the hide and show
 * animations and then recolors the sprite.
 */
using UnityEngine;
using System.Collections;

public class BlueCard : GameCard {

	protected override void init ()
	{
		base.init ();
		type = CardType.Blue;
		// A value of -1 means nothing was set before Start, so a blue card defaults to 1.
		if (cardValue == -1) {
			SetValue(1);
		}
	}

	protected override void addMergeCard ()
	{
		// Runs from the base merge coroutine after the merge delay, just before both merged cards
		// are returned to the pool.
		GameMap.instance.AddCard (CardType.White, 3, row, col, false);	
	}

	public override bool canMerge(GameCard targetCard)
	{
		if (targetCard.type == CardType.Red) {
			return true;		
		}
		return false;
	}

	public override void showScore ()
	{
		base.showScore ();
		StartCoroutine (showScoreImpl ());
	}

	IEnumerator showScoreImpl ()
	{
		gameObject.animation.Play ("CardInGameHide");
		yield return new WaitForSeconds (0.2f);
		gameObject.animation.Play ("CardInGameShow");
		uiSprite.color = new Color (94.0f/255.0f, 131.0f /255.0f ,158.0f/255.0f);
	}

	public override int getScore ()
	{
		return base.getScore();
	}

}
