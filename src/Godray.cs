/*
 * Pooled god-ray effect that hides itself on low quality and updates whenever the quality level
 * changes.
 */
using UnityEngine;

public class Godray : PoolItem{
	public override void Init(Pool pool){
		base.Init(pool);
		SetForQuality();
		QualityManager.QualityChangedEvent += SetForQuality;
	}

	private void SetForQuality(){
		gameObject.SetActive(QualityManager.currentLevel != QualityManager.Level.Low);
	}

	private void OnDestroy(){
		QualityManager.QualityChangedEvent -= SetForQuality;
	}
}
