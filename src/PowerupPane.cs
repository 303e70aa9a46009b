/*
 * Forwards press, drag and release input to a Roller, whose end Y is set once in Awake from
 * rollerEndCoord, and shows or hides the whole pane.
 */
using UnityEngine;



public class PowerupPane : MonoBehaviour{
		
	public Roller roller;
	public float rollerEndCoord;
	
	
	void Awake(){
		roller.SetEndY(rollerEndCoord);
	}
	
	
	public void StartRoller(){
		roller.Pressed();
	}
	
	public void DragRoller(){
		roller.Dragged();
	}
	
	public void StopRoller(){
		roller.Released();
	}
	


	public void Toggle(bool enable){
		gameObject.SetActive(enable);
	}
	
}
