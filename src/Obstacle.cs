/*
 * Pooled obstacle that reports hits through a static event, flagged as front or back. It hides its
 * optional shadow on low quality and updates whenever the quality level changes.
 */
using UnityEngine;
using EventExtensions;

public class Obstacle : PoolItem{
	public bool canJumpOver;
	public bool canSlideUnder;
	public static event EventDelegate<Obstacle, bool> HitEvent;
	public bool canBeEvaded;
	public Transform hitAnimPlayPoint;
	public GameObject shadow;

	public override void Init(Pool pool){
		base.Init(pool);
		SetForQuality();
		QualityManager.QualityChangedEvent += SetForQuality;
	}

	public void ObstacleGotHit(bool front){
		HitEvent.Fire(this, front);
	}

	/// <summary>
	/// Does nothing here, so subclasses can override it to adapt to a side.
	/// </summary>
	public virtual void SetForSide(Side side){
	}

	public void SetForQuality(){
		// Shadow is optional; obstacles without one skip this.
		if(shadow){
			shadow.SetActive(QualityManager.currentLevel != QualityManager.Level.Low);
		}
	}

	private void OnDestroy(){
		QualityManager.QualityChangedEvent -= SetForQuality;
	}
}
