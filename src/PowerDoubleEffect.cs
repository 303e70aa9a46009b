/*
 * Shows the double-coins effect by activating its object and hides it by deactivating it.
 */
using UnityEngine;

public class PowerDoubleEffect : MonoBehaviour{
	public void Play(){
		gameObject.SetActive(true);
	}

	public void Stop(){
		gameObject.SetActive(false);
	}
}
