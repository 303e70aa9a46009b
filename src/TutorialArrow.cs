/*
 * Points a pulsing tutorial arrow in a swipe direction. Awake starts endless move and fade tweens
 * on the inner arrow. SetForDir shows the object and rotates it about z, with Forward at 0 degrees
 * and the other directions at multiples of 90.
 */
using UnityEngine;



public class TutorialArrow : MonoBehaviour{
	
	public GameObject innerArrow;
	
	
	void Awake(){		
		iTween.MoveFrom(innerArrow, iTween.Hash("y", -0.3f, "time", 1.5f, "looptype", iTween.LoopType.loop, "islocal", true, "ignoretimescale", true));
		
		// ignoretimescale keeps both tweens running even when Time.timeScale is 0.
		iTween.FadeFrom(innerArrow, iTween.Hash("alpha", 0.3, "time", 1.5f, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.easeOutCubic, "ignoretimescale", true));
	}
	
	
	public void SetForDir(Direction dir){
		gameObject.SetActive(true);
		
		switch(dir){
		case Direction.Right:
			transform.SetLocalEulerZ(-90.0f);
			break;
		
		case Direction.Forward:
			transform.SetLocalEulerZ(0.0f);
			break;
		
		case Direction.Left:
			transform.SetLocalEulerZ(90.0f);
			break;
			
		case Direction.Backward:
			transform.SetLocalEulerZ(180.0f);
			break;
		}
	}
	
	public void Hide(){
		gameObject.SetActive(false);
	}
}
