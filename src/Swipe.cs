/*
 * Turns the first touch on this object into either a directional swipe or a click. On touch begin
 * it converts the position to world space with the layer's camera and notes whether this object's
 * collider is pressed. On touch end, a move of at least scroll_size in the configured direction
 * plays the tween forward; any other release inside the collider runs the onClick delegates.
 * Example: UP with scroll_size 0.2, start y 0.1 and end y 0.35 gives 0.25, a swipe.
 */
using UnityEngine;
using System.Collections.Generic;

public class Swipe : MonoBehaviour {

	private const float DEFAULT_SIZE = 0.2f;
	public TweenPosition ui_tween;

	public SCROLL_TYPE m_Type;
	private Vector3 startPos;		// First Touch Down
	private bool isTouch;

	public float scroll_size = DEFAULT_SIZE;
	public enum SCROLL_TYPE
	{
		UP,DOWN,LEFT,RIGHT
	}

	//클릭시 호출될 함수들
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Update is called once per frame
	void Update () {
		if (Input.touchCount > 0) {
			Touch touch =  Input.GetTouch(0);
			switch(touch.phase)
			{
			case TouchPhase.Began:
				TouchDown(touch.position);
				break;
			case TouchPhase.Ended:
				TouchUP(touch.position);
				break;
			}
		}
	}

	void TouchDown(Vector3 touch)
	{
		// Reset at each new touch so that a touch that starts outside this object cannot trigger
		// anything on release.
		isTouch = false;
		Camera mCam = NGUITools.FindCameraForLayer (gameObject.layer);

		startPos = mCam.ScreenToWorldPoint(touch);

		if (UICamera.IsPressed(collider.gameObject))
		{
			isTouch = true;
		}
	}


	void TouchUP(Vector3 touch)
	{

		if (isTouch) {
			Camera mCam = NGUITools.FindCameraForLayer (gameObject.layer);
			
			Vector3 end = mCam.ScreenToWorldPoint(touch);


			if(isScrollCheck(startPos,end))
			{
				if(ui_tween)
				{
					ui_tween.PlayForward();
				}
			}else
			{
				// Only a non-swipe release that ends inside the collider's world bounds counts as
				// a click.
				if(collider.bounds.Contains (end))
				{
					Debug.Log ("CLICK");
					EventDelegate.Execute (onClick);
				}
			}
		}

	}

	bool isScrollCheck(Vector3 startPos, Vector3 endPos)
	{
		// Only the configured direction is tested, so a long swipe in any other direction falls
		// through to the click test.
		bool isScroll = false;
		switch(m_Type)
		{
		case SCROLL_TYPE.UP:
			if(endPos.y > startPos.y && endPos.y - startPos.y >= scroll_size)
			{
				Debug.Log ("UP");
				isScroll = true;
			}
			break;
		case SCROLL_TYPE.DOWN:
			if(endPos.y < startPos.y && startPos.y - endPos.y >= scroll_size)
			{
				Debug.Log ("DOWN");
				isScroll = true;
			}
			break;
		case SCROLL_TYPE.LEFT:
			if(endPos.x < startPos.x && startPos.x - endPos.x >= scroll_size)
			{
				Debug.Log ("LEFT");
				isScroll = true;
			}
			break;
		case SCROLL_TYPE.RIGHT:
			if(endPos.x > startPos.x && endPos.x - startPos.x >= scroll_size)
			{
				Debug.Log ("RIGHT");
				isScroll = true;
			}
			break;
		}
		return isScroll;
	}
}
