/*
 * Forwards a trigger hit in one lane, with its lane number, to the owning word set. Init must run
 * before Toggle, because Toggle uses the cached collider.
 */
using UnityEngine;

public class MinigameTextSetCollider : MonoBehaviour{
	public MinigameTextSet control;
	public int number;
	private Collider col;

	public void Init(){
		col = collider;
	}

	private void OnTriggerEnter(){
		control.ColliderHit(number);
	}

	public void Toggle(bool enable){
		col.enabled = enable;
	}
}
