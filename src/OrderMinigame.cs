/*
 * Runs the word-ordering minigame. A random phrase is split into lines, and each line is handed
 * out as a draggable word. The help bar slides out and the clock starts. The word group reports
 * success, or the clock reports failure, and either result goes back to the game controller.
 */
using UnityEngine;

public class OrderMinigame : MonoBehaviour{
	private GameController control;
	private string[] phrases;
	public string currentPhrase;
	
	public int lastPhraseIndex;
	
	public OrderMinigameWordGroup wordGroup;
	public OrderMinigameHelpBar helpBar;
	public OrderMinigameClock clock;

	public void Init(GameController control){
		this.control = control;
		phrases = PhraseFilesManager.GetOrderMinigamePhrases();
		wordGroup.Init(this);
		wordGroup.Toggle(false);
		helpBar.Init();
	}

	public void StartNew(){
		int index;
		do
			index = UnityEngine.Random.Range(0, phrases.Length);
		while(index == lastPhraseIndex);
		currentPhrase = phrases[index];
		lastPhraseIndex = index;
		// Each line of the phrase becomes one word to place.
		wordGroup.SetUp(currentPhrase.Split('\n'));
		helpBar.SlideOut();
		clock.Run();
	}

	public void MinigameSucceeded(){
		helpBar.SlideBack();
		clock.Stop();
		control.OrderMinigameFinished(true);
	}

	public void MinigameFailed(){
		helpBar.SlideBack();
		// Success needs no hiding, because each correctly placed word has already hidden itself.
		wordGroup.HideAllWords();
		control.OrderMinigameFinished(false);
	}

	public void Cleanup(){
		wordGroup.Toggle(false);
	}
}
