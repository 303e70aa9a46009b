/*
 * Pooled gate of three word choices for the word minigame. SetWords fills the three labels, then
 * shows only the correct one, opens its lane by hiding its obstacle, and enables its trigger. The
 * first trigger hit records which word was struck and fires WordHitEvent, so a listener can check
 * it and call SetChosenWordColor. Leaving the set's own trigger fires TextSetExitedEvent. Reset
 * and Remove undo each of these changes so the pooled item can be reused.
 */
using UnityEngine;
using EventExtensions;
using System.Collections;

public class MinigameTextSet : PoolItem{
	public MinigameTextSetCollider[] colliders;
	public TextMesh[] wordDisplays;
	private string[] words;
	public GameObject[] obstacles;
	private int correctWordIndex;
	private int wordHitNum;
	bool hasChosen;
	public static event EventDelegate<MinigameTextSet> WordHitEvent;
	public static event EventDelegate TextSetExitedEvent;
	/// <summary>
	/// Slides a word 20 local units along x over half a second, with an overshooting ease.
	/// </summary>
	private readonly Hashtable moveHash = iTween.Hash("x", 20f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack);
	private Vector3 savedPos;
	private bool hasSaved;


	public override void Init(Pool pool){
		base.Init(pool);

		foreach(MinigameTextSetCollider c in colliders){
			c.Init();
		}
		foreach(TextMesh T in wordDisplays){
			T.gameObject.SetActive(false);
		}
	}

	public override void Reset(){
		base.Reset();

		hasChosen = false;
		ToggleAllColliders(false);
		ResetWordColors();
		// Brings back the obstacle that SetWords hid for the correct lane.
		obstacles[correctWordIndex].SetActive(true);
		foreach(TextMesh T in wordDisplays){
			T.gameObject.SetActive(false);
		}
		// Turns back on the set's own trigger, which OnTriggerExit switched off.
		collider.enabled = true;
	}

	public void SetWords(string[] words, int correctIndex){
		this.words = words;
		this.correctWordIndex = correctIndex;

		// Expects at least three entries in both words and wordDisplays.
		for(int i = 0; i < 3; i++)
			wordDisplays[i].text = words[i];

		obstacles[correctWordIndex].SetActive(false);
		// Only the correct word's trigger is enabled, so no other lane can register a hit.
		colliders[correctWordIndex].Toggle(true);
		wordDisplays[correctWordIndex].gameObject.SetActive(true);
	}

	public void SetChosenWordColor(bool correct){
		wordDisplays[wordHitNum].renderer.material = correct ? FontMaterialManager.green : FontMaterialManager.red;
		if(correct){
			hasSaved = true;
			// The position is saved so Remove can put the word back after the tween moved it.
			savedPos = wordDisplays[wordHitNum].transform.localPosition;
			iTween.MoveBy(wordDisplays[wordHitNum].gameObject, moveHash);
		}
	}

	/// <summary>
	/// activates from 'onTriggerEnter' function of each TextChoser
	/// </summary>
	public void ColliderHit(int number){
		// Only the first hit counts; hasChosen stays set until Reset.
		if(!hasChosen){
			ToggleAllColliders(false);
			wordHitNum = number;
			WordHitEvent.Fire(this);
			hasChosen = true;
		}
	}

	private void ToggleAllColliders(bool enable){
		foreach(MinigameTextSetCollider child in colliders){
			child.Toggle(enable);
		}
	}

	private void OnTriggerExit(){
		// Disabling the trigger makes the exit event fire only once per use.
		collider.enabled = false;
		TextSetExitedEvent.Fire();
	}

	public string GetHitWord(){
		return words[wordHitNum];
	}

	private void ResetWordColors(){
		foreach(TextMesh T in wordDisplays){
			T.renderer.material = FontMaterialManager.white;
		}
	}

	public override void Remove(){
		//cleanup:
		iTween.Stop(wordDisplays[wordHitNum].gameObject);
		if(hasSaved){
			wordDisplays[wordHitNum].transform.localPosition = savedPos;
		}
		hasSaved = false;

		base.Remove();
	}
}
