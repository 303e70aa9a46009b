/*
 * Spawns a short-lived tutorial prefab in front of the UI camera. It fades in, scales up from half
 * size, fades out after 0.3 s and destroys itself at 0.7 s.
 */
using UnityEngine;



public class TutorialGo : MonoBehaviour
		{
	
	public static void Spawn(){
		CreationHelper.SpawnLocal(Resources.Load("Prefabs/Other/TutorialGO") as GameObject, UICam.Get().transform, new Vector3(0.0f, 0.3f, 2.0f));
	}
	
	
	void Start(){
		iTween.FadeFrom(gameObject, iTween.Hash("amount", 0.0f, "time", 0.2f));
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.6f));
		iTween.FadeTo(gameObject, iTween.Hash("amount", 0.0f, "time", 0.2f, "delay", 0.3f));
		
		// 0.7 s outlasts the fade-out, which ends at 0.5 s, and the scale tween, which ends at 0.6
		// s.
		this.Invoke(Autodestruct, 0.7f);	
	}
	
	void Autodestruct(){
		Destroy(gameObject);
	}
}
