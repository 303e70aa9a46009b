/*
 * Lays out and judges one round of the ordering minigame. SetUp shuffles the start positions and
 * shows one tile per word, hiding any spare tiles. It spaces the target slots for the word count
 * and writes a cap text in which each unplaced word is shown as underscores. A dropped tile counts
 * as correct when its bounds come close to the slot matching its index. Once every word is placed,
 * the minigame is told it succeeded.
 */
using UnityEngine;

public class OrderMinigameWordGroup : MonoBehaviour{
	private OrderMinigame control;
	public Transform[] slots;
	public Transform[] unorderedSlots; // has to have the same count as unorderedWords
	public OrderMinigameWord[] unorderedWords;
	private string[] currentWords;
	private bool[] correctWords;
	private int correctWordsCount;

	public void Init(OrderMinigame control){
		this.control = control;
		foreach(OrderMinigameWord word in unorderedWords){
			word.Init(this); 
		}
	}

	public void SetUp(string[] words){
		Toggle(true);
		// Shuffling the start slots gives the tiles random starting positions each round.
		unorderedSlots.Shuffle();
		currentWords = words;
		correctWords = new bool[words.Length];
		correctWordsCount = 0;
		RefreshCapText();
		RefreshSlots();
		// Requires no more words than tiles and start slots.
		for(int i = 0; i < words.Length; i++){
			unorderedWords[i].Show(words[i], unorderedSlots[i].localPosition);
		}
		// Spare tiles are hidden so earlier rounds don't leave words showing.
		for(int i = words.Length; i < unorderedWords.Length; i++){
			unorderedWords[i].Hide();
		}
	}

	public void WordDropped(OrderMinigameWord word){
		// A squared distance under 0.4 means the slot is within about 0.63 units of the tile's
		// bounding box; word.index chooses both the slot and the correctWords entry.
		if(word.GetBounds().SqrDistance(slots[word.index].position) < 0.4f){
			// The count is read before the increment, so the first correct word plays sound 0.
			AudioControl.instance.PlayCoinSound(correctWordsCount);
			word.SetCorrect();
			correctWords[word.index] = true; // = bars know which number they have!
			RefreshCapText();
			correctWordsCount++;
			if(correctWordsCount >= currentWords.Length){
				control.MinigameSucceeded();
			}
		}
	}

	/// <summary>
	/// Keeps spaces and the marks ! ? . and turns every other character into '_'; for example, "Go
	/// now!" becomes "__ ___!".
	/// </summary>
	public string ReplaceWithUnderscores(string textToReplace){
		char[] letters = textToReplace.ToCharArray();
		for(int i = 0; i < letters.Length; i++){
			if(letters[i] != ' ' && letters[i] != '!' && letters[i] != '?' && letters[i] != '.')
				letters[i] = '_';
		}
		return new string(letters);
	}

	public void RefreshCapText(){
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for(int i = 0; i < currentWords.Length; i++)
			sb.Append(correctWords[i] ? currentWords[i] : ReplaceWithUnderscores(currentWords[i])).AppendLine();
		CapTextBaker.Bake(sb.ToString());
	}

	public void RefreshSlots(){
		// Centres 1 to 4 slots symmetrically; any other count leaves the slots where they are.
		switch(currentWords.Length){
			case 1:
				slots[0].SetLocalPositionX(0f);
				break;
			case 2:
				slots[0].SetLocalPositionX(-0.85f);
				slots[1].SetLocalPositionX(0.85f);
				break;
			case 3:
				slots[0].SetLocalPositionX(-1.8f);
				slots[1].SetLocalPositionX(0f);
				slots[2].SetLocalPositionX(1.8f);
				break;
			case 4:
				slots[0].SetLocalPositionX(-2.6f);
				slots[1].SetLocalPositionX(-0.9f);
				slots[2].SetLocalPositionX(0.9f);
				slots[3].SetLocalPositionX(2.6f);
				break;
		}
	}

	public void HideAllWords(){
		for(int i = 0; i < unorderedWords.Length; i++){
			unorderedWords[i].Hide();
		}
	}

	public void Toggle(bool enable){
		gameObject.SetActive(enable);
	}
}
