/*
 * Turns a touch into at most one swipe per gesture, or into a tap. OnTouchDown records the start
 * position, marks the gesture valid and schedules Invalidate after timeLimit seconds. The first
 * drag past a threshold fires SwipeEvent and clears validity, and a release while still valid
 * fires TapEvent. Every release adds pointer travel to a static total, which GetTotalDistance
 * converts to centimetres.
 */
using EventExtensions;

using UnityEngine;



//Detects swipe gestures and translates them into events
public class SwipeController : Touchable
		{
	
	public static event EventDelegate SwipeStartedEvent;
	public static event EventDelegate<Direction> SwipeEvent;
	public static event EventDelegate TapEvent;
	
	public static SwipeController instance;
	
	bool valid;
	Vector2 startPos;
	
	float timeLimit = 2.0f;
	float swipeThreshold;
	float horizontalSwipeThreshold;
	
	public bool isSwipeAreaSquare;
	
	public static float totalSwipeDistance;
	
	readonly bool loggingEnabled = false;
	
	static float pixelToCentimeterRatio;

	
	void Awake(){
		instance = this;
		
		// The threshold is 4.5% of the shorter screen side. For example, a 1080x1920 screen gives
		// 48.6 pixels.
		if(Screen.width > Screen.height){
			swipeThreshold = Screen.height * 0.045f;
			
		} else{
			swipeThreshold = Screen.width * 0.045f;
		}

		// Horizontal swipes need twice the vertical distance unless ToggleSwipeShape makes the
		// area square.
		horizontalSwipeThreshold = swipeThreshold * 2.0f;
		
		
		// Screen.dpi is 0 when the platform cannot report it, so 220 dpi is used instead.
		float dpi = Mathf.Approximately(Screen.dpi, 0.0f) ? 220.0f : Screen.dpi;
		
		// 2.5 is used as centimetres per inch. For example, at 220 dpi a travel of 440 pixels
		// gives 440/220*2.5 = 5 cm.
		pixelToCentimeterRatio = (1.0f/ dpi) * 2.5f;
	}


	public override void OnTouchDown(){
		SwipeStartedEvent.Fire();
		
		// A press held longer than timeLimit becomes invalid, so it fires neither a swipe nor a
		// tap.
		this.Reinvoke(Invalidate, timeLimit);
		
		startPos = Input.mousePosition;
		valid = true;
	}
	
	
	public override void OnTouchDrag(){
		Vector2 pos = (Vector2) Input.mousePosition - startPos;
		
		if(valid){
			// Horizontal tests come first, so a diagonal drag past both thresholds counts as left
			// or right.
			if(pos.x < -horizontalSwipeThreshold){
				FireSwipe(Direction.Left);
				
			} else if(pos.x > horizontalSwipeThreshold){
				FireSwipe(Direction.Right);
				
			} else if(pos.y > swipeThreshold){
				FireSwipe(Direction.Forward);
				
			} else if(pos.y < -swipeThreshold){
				FireSwipe(Direction.Backward);
			}
		}
	}
	
	
	public override void OnTouchUp(){	
		totalSwipeDistance += Vector2.Distance(Input.mousePosition, startPos);
		
		if(valid){
			TapEvent.Fire();
			
			// Cancels the pending Invalidate, since the gesture is already over.
			CancelInvoke();
			valid = false;
		}
	}
	
	
	void FireSwipe(Direction direction){
		SwipeEvent.Fire(direction);
		
		startPos = Input.mousePosition;
		valid = false;
	}
	
	
	public void Invalidate(){
		valid = false;
	}
	

	public void ToggleSwipeShape(){
		if(isSwipeAreaSquare){
			isSwipeAreaSquare = false;
			
			horizontalSwipeThreshold = swipeThreshold * 2.0f;
			
		} else {			
			isSwipeAreaSquare = true;
			horizontalSwipeThreshold = swipeThreshold;
		} 
	}
	
	public static void ResetTotalDistance(){
		totalSwipeDistance = 0.0f;
	}
	
	public static int GetTotalDistance(){
		return (totalSwipeDistance * pixelToCentimeterRatio).ToFloorInt();
	}
}
