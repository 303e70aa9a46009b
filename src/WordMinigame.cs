/*
 * Runs the word-choice minigame. Init loads the phrases, gathers filler words and subscribes to
 * the static word-set events. StartNewMinigame picks a phrase, and GetWordGrid builds one
 * three-word row per phrase word, recording which slot holds the real word. Each hit is checked
 * against the next expected word. The minigame finishes when all words have been hit, or fails
 * when every set has passed with some left unhit.
 */
using UnityEngine;
using System.Collections.Generic;

public class WordMinigame : MonoBehaviour{
	private GameController control;
	private string[] phrases;
	private string[] currentSplitPhrase;
	private int currentWordNum;
	private int[] currentCorrectWordIndices;
	private bool isCorrect;
	private string[] fillerWords;
	/// <summary>
	/// Phrases split on both spaces and newlines, so a line break separates words.
	/// </summary>
	private char[] separators = new char[]{' ', '\n'};
	private int lastPhraseIndex;
	/// <summary>
	/// At -1 the first pick accepts any phrase index.
	/// </summary>
	private int currentPhraseIndex = -1;
	private string currentPhrase;
	private int textSetsPassed;


	public void Init(GameController control){
		this.control = control;
		LoadPhrases();
		BuildFillerWords();
		RegisterForEvents();
	}

	private void OnDestroy(){
		UnregisterFromEvents();
	}

	private void LoadPhrases(){
		phrases = PhraseFilesManager.GetWordMinigamePhrases();
	}

	private void BuildFillerWords(){
		List<string> fillerList = new List<string>();
		// Builds a list of unique filler words from at most the first 100 phrases.
		for(int i = 0; i < phrases.Length && i < 100; i++){
			string[] words = phrases[i].Split(separators);
			foreach(string s in words){
				if(!fillerList.Contains(s))
					fillerList.Add(s);
			}
		}
		fillerWords = fillerList.ToArray();
	}

	public void StartNewMinigame(){
		// The previous phrase is remembered so the reroll below never repeats it.
		lastPhraseIndex = currentPhraseIndex;
		int index;
		do
			index = Random.Range(0, phrases.Length);
		while(index == lastPhraseIndex);
		currentPhraseIndex = index;
		currentPhrase = phrases[index];
		currentSplitPhrase = currentPhrase.Split(separators);
		currentWordNum = 0;
		textSetsPassed = 0;
		isCorrect = true;
	}

	public string[][] GetWordGrid(){
		// One row of three choices per word in the phrase.
		string[][] wordSlots = new string[currentSplitPhrase.Length][];
		currentCorrectWordIndices = new int[currentSplitPhrase.Length];
		for(int i = 0; i < wordSlots.Length; i++){ // TextSet level
			wordSlots[i] = new string[3];
			bool assigned = false;
			for(int j = 0; j < 3; j++){ // each word level
				// Each slot gets the real word with probability 1/3, and the last slot is forced
				// if none was chosen, so the chances are 1/3, 2/9 and 4/9 for slots 0, 1 and 2.
				bool correctWord = !assigned && (Random.Range(0, 3) == 0 || j == 2);
				if(correctWord){
					wordSlots[i][j] = currentSplitPhrase[i];
					currentCorrectWordIndices[i] = j;
					assigned = true;
				}
				else{
					wordSlots[i][j] = GetFillerWord();
				}
			}
		}
		return wordSlots;
	}

	public int[] GetCorrectWordIndices(){
		return currentCorrectWordIndices;
	}

	public string[] GetPhrase(){
		// Replaces currentPhrase with another random phrase and splits it only on spaces.
		currentPhrase = phrases.GetRandom();
		return currentPhrase.Split(' ');
	}

	public string GetFillerWord(){
		string fillerWord = fillerWords.GetRandom();
		// The check is on substrings, so a filler such as "a" is rejected for any phrase that
		// contains that letter; drawing repeats until one fits.
		while(currentPhrase.Contains(fillerWord)){
			fillerWord = fillerWords.GetRandom();
		}
		return fillerWord;
	}

	private void MinigameWordHit(MinigameTextSet textSet){
		// A hit counts as correct only when it matches the word expected at this position.
		if(textSet.GetHitWord() == currentSplitPhrase[currentWordNum]){
			textSet.SetChosenWordColor(true);
			// The sound index rises by 2 for each word position.
			AudioControl.instance.coinAudio.Play(currentWordNum * 2);
		}
		else{
			textSet.SetChosenWordColor(false);
			isCorrect = false;
		}
		currentWordNum++;
		// Finishes when every word has been hit; isCorrect is false if any hit was wrong.
		if(currentWordNum == currentSplitPhrase.Length){
			control.WordMinigameFinished(currentPhrase, isCorrect);
		}
	}

	private void SetExited(){
		if(++textSetsPassed >= currentSplitPhrase.Length){
			// When every set has passed but fewer words were hit, the game reports failure. When
			// every set was hit, MinigameWordHit has already finished it, right or wrong.
			if(currentWordNum < textSetsPassed){
				control.WordMinigameFinished(currentPhrase, false);
			}
		}
	}

	//events
	private void RegisterForEvents(){
		// The events are static, so OnDestroy must unsubscribe or destroyed instances would keep
		// receiving them.
		MinigameTextSet.WordHitEvent += MinigameWordHit;
		MinigameTextSet.TextSetExitedEvent += SetExited;
	}
	
	private void UnregisterFromEvents(){
		MinigameTextSet.WordHitEvent -= MinigameWordHit;
		MinigameTextSet.TextSetExitedEvent -= SetExited;
	}
}
