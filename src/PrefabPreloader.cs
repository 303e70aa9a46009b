using UnityEngine;

/// <summary>
/// Destroys its own object in the first LateUpdate, so it exists for a single frame.
/// </summary>
public class PrefabPreloader : MonoBehaviour{
	private void LateUpdate(){
		Destroy(gameObject);
		enabled = false;
	}
}
