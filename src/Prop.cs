/*
 * Scenery prop that hides itself on low quality if it is marked expensive and shows again on
 * medium or high. It updates whenever the quality level changes.
 */
using UnityEngine;

public class Prop : MonoBehaviour{
	public bool isExpensive;
	/// <summary>
	/// Tracks visibility so each switch happens only when the state actually changes.
	/// </summary>
	private bool isActive = true;

	private void Start(){
		SetForQuality();
		QualityManager.QualityChangedEvent += SetForQuality;
	}

	private void OnDestroy(){
		QualityManager.QualityChangedEvent -= SetForQuality;
	}

	private void SetForQuality(){
		switch(QualityManager.currentLevel){
			case QualityManager.Level.Med:
			case QualityManager.Level.High:
				if(!isActive)
					Toggle(true);
				break;
			case QualityManager.Level.Low:
				// Cheap props stay visible even on low quality.
				if(isActive && isExpensive){
					Toggle(false);
				}
				break;
		}
	}

	private void Toggle(bool enable){
		isActive = enable;
		gameObject.SetActive(enable);
	}
}
