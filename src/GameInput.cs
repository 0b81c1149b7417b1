/*
 * Turns presses and drags on this object into card moves and handles taps after the game ends.
 * Presses toggle inPressing: the first records the start position and time, and the next sends the
 * total offset and duration to GameMap.endMove. While a press is active, OnDrag fixes
 * GameMap.moveDir from the first offset that gives a direction. It then passes the offset, clamped
 * to one card width or height along that axis, to moveCard.
 */
using UnityEngine;
using System.Collections;

public class GameInput : MonoBehaviour {
    bool inPressing;
    float pressTime;
    Vector3 startPressingPos=Vector3.zero;
	// Use this for initialization
	void Start () {
	}
	
	void OnEnable()
	{
	}

	// Update is called once per frame
	void Update () {
		// Drops the pressed state once no mouse button or touch is held, so the next press starts
		// a new gesture.
		if(!Input.GetMouseButton(0)&&Input.touchCount==0)
		{
			inPressing=false;
		}
	}
	
	/// <summary>
	/// This does nothing until the game is finished. The first tap then shows the score, and a tap
	/// after the score display is ready returns to the menu. An interstitial ad is also shown when
	/// the remote config value equals the string "true".
	/// </summary>
	void OnClick()
	{
		if (!GameMap.instance.isfinished) {
			return;		
		}
		if (!GameMap.instance.isScoreShown) {
			GameMap.instance.showScore();
		}
		else if (GameMap.instance.isScoreShowOK) {
			StartCoroutine(gameFinished());
			if(MobclickAgent.getConfigParams("EndAdShow")=="true"){
				Chartboost.CBBinding.showInterstitial("default");
			}
		}
	}
	
	IEnumerator gameFinished()
	{
		UIRootManager.instance.showMenu();
		yield return new WaitForSeconds(0.5f);
		GameMap.instance.clearGame();
	}
	
	void OnPress()
	{
		if(!GameMap.instance.inControl)
		{
			return;
		}
		if(!inPressing)
		{
			inPressing = true;
			startPressingPos = Input.mousePosition;
			pressTime = Time.realtimeSinceStartup;
			
		}
		else
		{
			inPressing=false;
			Vector3 dis = Input.mousePosition-startPressingPos;
			GameMap.instance.endMove(dis,Time.realtimeSinceStartup-pressTime);
		}
	}
	
	/// <summary>
	/// The larger axis wins and ties go horizontal: (30, -30) gives Right, and (0, 0) gives None.
	/// </summary>
	GameMap.MoveDir getDir(float x,float y)
	{
		float xAbs = Mathf.Abs(x);
		float yAbs = Mathf.Abs(y);
		if(xAbs >= yAbs)
		{
			if(x>0)
			{
				return GameMap.MoveDir.Right;	
			}
			else if(x<0)
			{
				return GameMap.MoveDir.Left;	
			}
			else
			{
				return GameMap.MoveDir.None;		
			}
		}
		else if(xAbs < yAbs)
		{
			if(y>0)
			{
				return GameMap.MoveDir.Up;	
			}
			else if(y<0)
			{
				return GameMap.MoveDir.Down;		
			}
			else
			{
				return GameMap.MoveDir.None;	
			}
		}
		return GameMap.MoveDir.None;
	}
	
	void OnDrag()
	{
		if(!GameMap.instance.inControl)
		{
			return;	
		}
		if(!inPressing)
		{
			return;	
		}
		
		Vector3 dis = Input.mousePosition-startPressingPos;
		
		if(GameMap.instance.moveDir == GameMap.MoveDir.None)
		{
			GameMap.instance.moveDir = getDir(dis.x,dis.y);
		}
		
		if(GameMap.instance.moveDir == GameMap.MoveDir.None)
		{
			return;		
		}
		
		switch (GameMap.instance.moveDir)
		{
		case GameMap.MoveDir.Left:
		{
			float maxX = 0;
			float minX = -1*GameMap.instance.cardWidth;
			// With cardWidth 100, a drag of -150 becomes -100 and a drag of +20 becomes 0.
			dis.x = Mathf.Clamp(dis.x, minX, maxX);
			dis.y = 0;
			break;
		}
		case GameMap.MoveDir.Right:
		{
			float maxX = GameMap.instance.cardWidth;
			float minX = 0;
			dis.x = Mathf.Clamp(dis.x, minX, maxX);
			dis.y = 0;
			break;
		}
		case GameMap.MoveDir.Up:
		{
			float maxY = GameMap.instance.cardHeight;
			float minY = 0;
			dis.x = 0;
			dis.y = Mathf.Clamp(dis.y, minY, maxY);
			break;
		}
		case GameMap.MoveDir.Down:
		{
			float maxY = 0;
			float minY = -1*GameMap.instance.cardHeight;
			dis.x = 0;
			dis.y = Mathf.Clamp(dis.y, minY, maxY);
			break;
		}
		default:
		{
			dis = Vector3.zero;
			break;
		}
		}
		
		GameMap.instance.moveCard(dis);
	}
}
