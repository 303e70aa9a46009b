using UnityEngine;

/// <summary>
/// Shows the magnet effect by activating its object and hides it by deactivating it.
/// </summary>
public class PowerMagnetEffect : MonoBehaviour{
	public void Play(){
		gameObject.SetActive(true);
	}

	public void Stop(){
		gameObject.SetActive(false);
	}
}
