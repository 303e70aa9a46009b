/*
 * Animates a number counting from one value to another over a set time, with thousands separators
 * and a suffix. Awake disables the component, so Update runs only between Play and Stop. Every
 * write goes through SetText, which alternates between two TextMeshes.
 */
using UnityEngine;



public class TextUpCounter : MonoBehaviour{
	
	public TextMesh display;
	public TextMesh alternateDisplay;
	
	public string suffix;
	
	float valueFrom;
	float valueTo;
	float timeToTake;
	float time;
	
	bool isAlternateDisplay;
	
	
	void Awake(){
		enabled = false;
	}
	
	
	public void Play(float valueFrom, float valueTo, float timeToTake){
		this.valueFrom = valueFrom;
		this.valueTo = valueTo;
		this.timeToTake = timeToTake;
		time = 0.0f;
		
		SetText(valueFrom.ToFloorInt().ToString("n0", Helper.numberFormatter) + suffix);
		
		enabled = true;
	}

	void Update(){
		time += Time.deltaTime;
		
		if(time < timeToTake){
			// For example, counting 0 to 1000 over 2 s shows "250" plus the suffix at time 0.5.
			SetText(Mathf.Lerp(valueFrom, valueTo, time / timeToTake).ToFloorInt().ToString("n0", Helper.numberFormatter) + suffix);
		
		} else {
			Stop();
		}

	}
	
	
	public void Stop(){
		enabled = false;
		
		//ensure we display the final result
		SetText(valueTo.ToFloorInt().ToString("n0", Helper.numberFormatter) + suffix);
	}
	
	
	/// <summary>
	/// Each call hides the visible mesh and writes into the hidden one, so consecutive updates land
	/// on alternating meshes.
	/// </summary>
	void SetText(string text){
		if(!isAlternateDisplay){
			display.gameObject.SetActive(false);
			alternateDisplay.text = text;
			alternateDisplay.gameObject.SetActive(true);
			
			isAlternateDisplay = true;
			
		} else{
			alternateDisplay.gameObject.SetActive(false);
			display.text = text;
			display.gameObject.SetActive(true);
			
			isAlternateDisplay = false;
		}
		
	}
	
}
