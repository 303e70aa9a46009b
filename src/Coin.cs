/*
 * Runs a pooled pickup that fires a static pick-up event when touched and, for most types, spins
 * its inner model every frame. AttractTowards can pull the coin into a target over several frames
 * and then return it to the pool. The per-frame pull step follows the current quality level and is
 * refreshed whenever that level changes.
 */
using UnityEngine;
using EventExtensions;
using System.Collections;

public class Coin : PoolItem{
	public enum Type{Normal, Rocket, DoubleCoins, Magnet, ExtraTime, Letter, Minigame}
	public Type type;
	private Transform tf;
	public Transform innerModel;
	private Transform attractor;
	private float angle;
	private float step = 0.05f;
	public static event EventDelegate<Coin> CoinPickedEvent;


	private void Awake(){
		// Update only spins innerModel, so letter coins and coins with no model never run it.
		enabled = type != Type.Letter && innerModel;
	}

	public override void Init(Pool pool){
		base.Init(pool);
		tf = transform;
		SetForQuality();
		QualityManager.QualityChangedEvent += SetForQuality;
	}

	private void OnDestroy(){
		QualityManager.QualityChangedEvent -= SetForQuality;
	}

	private void SetForQuality(){
		if(QualityManager.currentLevel == QualityManager.Level.Low){
			// A larger step shortens the pull on low quality to about 5 frames instead of about
			// 20.
			step = 0.2f;
		}
		else{
			step = 0.05f;
		}
	}

	public override void Reset(){
		collider.enabled = true;
	}

	private void OnTriggerEnter(){
		CoinPickedEvent.Fire(this);
	}

	public void AttractTowards(Transform attractor){
		// Turning the trigger off first stops the coin from being picked again while it flies.
		collider.enabled = false;
		this.attractor = attractor;
		this.RestartCoroutine(Attract);
	}

	private IEnumerator Attract(){
		float progress = 0f;
		Vector3 initialAttractPosition = tf.position;

		// The step is added before the check, so the lerp never reaches exactly 1: with step 0.05
		// the coin moves through fractions 0.05 to about 0.95 and then leaves the pool without a
		// final snap onto the target.
		while((progress += step) < 1f){
			tf.position = Vector3.Lerp(initialAttractPosition, attractor.position, progress);
			yield return null;
		}

		Remove();
	}

	public override void Remove(){
		StopAllCoroutines();

		// Only Normal coins are deregistered from the rotator.
		if(type == Type.Normal)
			CoinRotator.RemoveCoin(this);

		base.Remove();
	}

	private void Update(){
		// Turns at 100 degrees per second, with the angle kept in the range 0 to 360.
		angle += Time.deltaTime * 100f;		
		if(angle > 360f){
			angle -= 360f;
		}
		innerModel.SetLocalEulerY(angle);
	}
}
