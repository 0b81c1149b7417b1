using UnityEngine;
using System.Collections;

public class RedCard : GameCard {

	protected override void init ()
	{
		base.init ();
		type = CardType.Red;
		// A value of -1 means nothing was set before Start, so a red card defaults to 2.
		if (cardValue == -1) {
			SetValue(2);
		}
	}

	protected override void addMergeCard ()
	{
		// A red and blue pair merges into a white card worth 3 at this card's cell.
		GameMap.instance.AddCard (CardType.White, 3, row, col, false);
	}

	public override bool canMerge(GameCard targetCard)
	{
		if (targetCard.type == CardType.Blue) {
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
		uiSprite.color = new Color (158.0f/255.0f, 94.0f /255.0f ,104.0f/255.0f);
	}
}
