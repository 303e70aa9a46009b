/*
 * Shows or hides the rocket and drives its exhaust. Fumes burn steadily in normal use; when the
 * rocket is running out, they flicker on and off at random short intervals.
 */
using UnityEngine;

public class Rocket : MonoBehaviour{
	public ParticleSystem fumes;
	private bool fumesEnabled;


	public void Toggle(bool enable){
		gameObject.SetActive(enable);
		// Showing or hiding always resets to steady fumes.
		ToggleRunningOut(false);
	}

	public void ToggleRunningOut(bool enable){
		if(enable){
			ToggleFumes();
		}
		else{
			// CancelInvoke breaks the ToggleFumes chain and the fumes go back to a steady burn.
			CancelInvoke();
			fumesEnabled = true;
			fumes.Play();
		}
	}

	public void ToggleFumes(){
		fumesEnabled = !fumesEnabled;
		if(fumesEnabled){
			fumes.Play();
		}
		else{
			fumes.Stop();
		}
		// Each toggle schedules the next one 0.1 to 0.25 seconds later, so the flicker keeps going
		// until it is cancelled.
		this.Invoke(ToggleFumes, Random.Range(0.1f, 0.25f));
	}
}
