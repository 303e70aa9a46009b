/*
 * Countdown for the ordering minigame. It runs only while enabled and reports failure when time
 * runs out.
 */
using UnityEngine;

public class OrderMinigameClock : MonoBehaviour{
	public OrderMinigame control;
	public ShadowedTextMesh timeDisplay;
	private float time;


	private void Awake(){
		// Stays idle until Run enables it.
		enabled = false;
	}

	public void Run(){
		// Base 6 seconds plus 2 per extra-time level; for example, level 2 gives 10 seconds.
		time = 6 + Powerups.ExtraTimeLevel * 2;
		enabled = true;
		timeDisplay.Text = time.ToFloorInt().ToString();
	}

	private void Update(){
		if(time > 0f){
			// The display shows whole seconds rounded down; once time reaches zero or below, the
			// next frame calls TimeUp.
			time -= TimeManager.deltaTime;
			timeDisplay.Text = time.ToFloorInt().ToString();
		}
		else
			TimeUp();
	}

	private void TimeUp(){
		Stop();
		timeDisplay.Text = "0";
		control.MinigameFailed();
	}

	public void Stop(){
		enabled = false;
	}
}
