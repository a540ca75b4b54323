/*
 * Turns the first touch in Input.touches into began, moved and ended events. A touch that ends
 * within 20 screen pixels of where it began also raises a tap. Handlers are added and removed
 * through the public methods, while the events themselves stay private. Tap groups run in a fixed
 * order; the window-button, play and tower groups are skipped once the event is Consumed, while
 * the window and other groups always run. All handlers are dropped when the object is destroyed.
 */
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
	/// <summary>
	/// startTouchPos is kept from Began until Ended to measure how far the touch travelled.
	/// </summary>
	Vector2 startTouchPos, endTouchPos;
	float sqrMinSwipeDistance;

	event OnTouchEvent OnTapWindowButton;
	event OnTouchEvent OnTapWindow;
	event OnTouchEvent OnTapPlay;
	event OnTouchEvent OnTapTower;
	event OnTouchEvent OnTapOther;
	event OnTouchEvent OnTouchBegan;
	event OnTouchEvent OnTouchMoved;
	event OnTouchEvent OnTouchEnded;

	void Awake()
	{
		// The squared threshold avoids a square root: 400 is 20 pixels, so ending 12 px right and
		// 15 px up (144 + 225 = 369) counts as a tap, while 15 and 15 (450) does not.
		sqrMinSwipeDistance = 400;
	}

	void TriggerOnTouchBegan(TouchEvent ev)
	{
		if (OnTouchBegan != null)
			OnTouchBegan(ev);
	}

	void TriggerOnTouchMoved(TouchEvent ev)
	{
		if (OnTouchMoved != null)
			OnTouchMoved(ev);
	}

	void TriggerOnTouchEnded(TouchEvent ev)
	{
		if (OnTouchEnded != null)
			OnTouchEnded(ev);
	}

	void TriggerOnTap(TouchEvent ev)
	{
		// Each guarded group is checked for Consumed just before it runs, so a handler in an
		// earlier group can stop the later guarded ones.
		if (OnTapWindowButton != null && !ev.Consumed)
			OnTapWindowButton(ev);
		if (OnTapWindow != null)
			OnTapWindow(ev);
		if (OnTapPlay != null && !ev.Consumed)
			OnTapPlay(ev);
		if (OnTapTower != null && !ev.Consumed)
			OnTapTower(ev);
		if (OnTapOther != null)
			OnTapOther(ev);
	}

	public void AddTouchBeganHandler(OnTouchEvent handler)
	{
		OnTouchBegan += handler;
	}

	public void AddTouchMovedHandler(OnTouchEvent handler)
	{
		OnTouchMoved += handler;
	}

	public void AddTouchEndedHandler(OnTouchEvent handler)
	{
		OnTouchEnded += handler;
	}

	public void AddTapWindowButtonHandler(OnTouchEvent handler)
	{
		OnTapWindowButton += handler;
	}

	public void AddTapWindowHandler(OnTouchEvent handler)
	{
		OnTapWindow += handler;
	}

	public void AddTapPlayHandler(OnTouchEvent handler)
	{
		OnTapPlay += handler;
	}

	public void AddTapTowerHandler(OnTouchEvent handler)
	{
		OnTapTower += handler;
	}

	public void AddTapOtherHandler(OnTouchEvent handler)
	{
		OnTapOther += handler;
	}

	public void RemoveTouchBeganHandler(OnTouchEvent handler)
	{
		OnTouchBegan -= handler;
	}

	public void RemoveTouchMovedHandler(OnTouchEvent handler)
	{
		OnTouchMoved -= handler;
	}

	public void RemoveTouchEndedHandler(OnTouchEvent handler)
	{
		OnTouchEnded -= handler;
	}

	public void RemoveTapWindowButtonHandler(OnTouchEvent handler)
	{
		OnTapWindowButton -= handler;
	}

	public void RemoveTapWindowHandler(OnTouchEvent handler)
	{
		OnTapWindow -= handler;
	}

	public void RemoveTapPlayHandler(OnTouchEvent handler)
	{
		OnTapPlay -= handler;
	}

	public void RemoveTapTowerHandler(OnTouchEvent handler)
	{
		OnTapTower -= handler;
	}

	public void RemoveTapOtherHandler(OnTouchEvent handler)
	{
		OnTapOther -= handler;
	}

	internal void RemoveAllTapPlay()
	{
		OnTapPlay = null;
	}

	public void RemoveAllTapTower()
	{
		OnTapTower = null;
	}

	internal void RemoveAllHandler()
	{
		OnTouchBegan = null;
		OnTouchMoved = null;
		OnTouchEnded = null;
		OnTapWindowButton = null;
		OnTapWindow = null;
		OnTapPlay = null;
		OnTapTower = null;
		OnTapOther = null;
	}

	void Update()
	{
		if(Input.touchCount > 0)
        {
			// Only the first touch is read; the Stationary and Canceled phases raise nothing, so a
			// canceled touch gives no ended event and no tap.
			Touch touch = Input.touches[0];
			switch (touch.phase)
			{
				case TouchPhase.Began:
					{
						startTouchPos = touch.position;
						TriggerOnTouchBegan(new TouchEvent(startTouchPos));
						break;
					}
				case TouchPhase.Moved:
					{
						TriggerOnTouchMoved(new TouchEvent(touch.position));
						break;
					}
				case TouchPhase.Ended:
					{
						endTouchPos = touch.position;
						TouchEvent ev = new TouchEvent(endTouchPos);
						// Ended handlers run before any tap handlers, and both receive the same
						// event object.
						TriggerOnTouchEnded(ev);
						float sqrDistance = (endTouchPos - startTouchPos).sqrMagnitude;
						if (sqrDistance < sqrMinSwipeDistance)
							TriggerOnTap(ev);
						break;
					}
			}
		}
	}

	void OnDestroy()
	{
		RemoveAllHandler();
	}

	/// <summary>
	/// The signature shared by all eight touch and tap events.
	/// </summary>
	public delegate void OnTouchEvent(TouchEvent ev);
}
