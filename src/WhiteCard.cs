using UnityEngine;
using System.Collections;

public class WhiteCard : GameCard {

	protected override void init ()
	{
		base.init ();
		type = CardType.White;
		// A value of -1 means nothing was set before Start, so a white card defaults to 3.
		if (cardValue == -1) {
			SetValue(3);
		}
	}

	protected override void OnSetValue ()
	{
		// Reaching the best value so far makes it the new maximum, which restarts the ShowMax
		// highlight and raises the values of new white cards.
		if (cardValue >= GameMap.instance.currentMaxValue) {
			GameMap.instance.currentMaxValue = cardValue;
		}
	}

	protected override void addMergeCard ()
	{
		// Two white twins merge into a white card of twice the value at this card's cell.
		GameMap.instance.AddCard (CardType.White, cardValue * 2, row, col, false);
	}

	public override bool canMerge(GameCard targetCard)
	{
		if (targetCard.type == CardType.White && targetCard.cardValue == cardValue) {
			return true;
		}
		return false;
	}

	public override int getScore ()
	{
		// A value of 3 * 2^k scores 3^(k+1): 3 gives 3, 6 gives 9, 12 gives 27.
		int k = (int)Mathf.Log(cardValue / 3, 2);
		return (int)Mathf.Pow(3, k + 1);
	}
}
