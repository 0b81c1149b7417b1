/*
 * Provides the base card behaviour. Start finds the value label and sprite and then calls the
 * virtual init, and every Update refreshes the label from cardValue and moves a flying card toward
 * its grid cell. A merge needs mergeTarget set first: it plays the hide animation on both cards,
 * waits the map's merge time, lets the subclass add the resulting card, then returns both objects
 * to the pool.
 */
using UnityEngine;
using System.Collections;

public class GameCard : MonoBehaviour {
	
	public enum CardType
	{
		None = 0,
		Blue = 1,
		Red = 2,
		White = 3,
	}
	public CardType type;
	public int row;
	public int col;
	public bool flyIn;
	protected UILabel valueLable;
	protected UISprite uiSprite;
	public int cardValue = -1;
	/// <summary>
	/// Keeps upperDepth and lowerDepth from stacking, so the depth moves by 5 at most once in
	/// either direction.
	/// </summary>
	bool isDepthHigher;

	protected virtual void init()
	{
		
	}
	
	public virtual int getScore()
	{
		return 0;
	}
	
	// Use this for initialization
	void Start () {
		GameObject valueLableObj = GameObjectUtil.Find(transform,"Value");
		valueLable = valueLableObj.GetComponent<UILabel>();
		uiSprite = gameObject.GetComponent<UISprite>();
		init();
	}
	
	public GameCard mergeTarget;
	
	public void SetValue(int value)
	{
		cardValue = value;
		OnSetValue();
	}
	
	public void upperDepth()
	{
		if(!isDepthHigher)
		{
			uiSprite.depth+=5;
			valueLable.depth += 5;
			isDepthHigher = true;
		}
	}
	
	public void lowerDepth()
	{
		if(isDepthHigher)
		{
			uiSprite.depth-=5;
			valueLable.depth -= 5;
			isDepthHigher = false;			
		}
	}

	public virtual bool canMerge(GameCard targetCard)
	{
		return true;
	}
	
	public void mergeCard()
	{
		StartCoroutine(mergeCardImp());
	}

	public virtual void showScore()
	{
	}

	IEnumerator mergeCardImp()
	{
		gameObject.animation.Play("CardInGameHide");
		mergeTarget.gameObject.animation.Play("CardInGameHide");
		yield return new WaitForSeconds(GameMap.instance.cardMergeTime);
		addMergeCard();
		ObjPoolManager.mSingleInstance.RemoveObject(gameObject);
		ObjPoolManager.mSingleInstance.RemoveObject(mergeTarget.gameObject);
	}
	
	protected virtual void addMergeCard()
	{

	}

	protected virtual void OnSetValue()
	{

	}

	public bool finishMove()
	{
		// Gives the cell centre with the map centred on the origin. For example, cardWidth 100,
		// mapWidth 400 and col 0 give 0 - 200 + 50 = -150. Y is negated because rows grow
		// downward.
		float destX = col * GameMap.instance.cardWidth - 0.5f*GameMap.instance.mapWidth + 
			0.5f*GameMap.instance.cardWidth;
		float destY = -row * GameMap.instance.cardHeight + 0.5f*GameMap.instance.mapHeight - 
			0.5f*GameMap.instance.cardHeight;
		Vector3 destVect = new Vector3(destX,destY,-10);
		Vector3 nowVect = Vector3.Lerp(this.transform.localPosition,destVect,GameMap.instance.cardLerpSpeed);
		// Snaps to the target once within 10 units, since lerping by a fixed fraction only ever
		// approaches it.
		if((destVect-nowVect).magnitude<=10)
		{
			transform.localPosition=destVect;
			return true;
		}
		else
		{
			this.transform.localPosition=nowVect;
			return false;
		}
	}
		
	// Update is called once per frame
	void Update () {
		if(flyIn)
		{
			bool finish = finishMove();
			
			if(finish)
			{
				flyIn = false;	
			}	
		}
		
		valueLable.text = cardValue.ToString();
	}
}
