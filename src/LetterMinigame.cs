/*
 * Runs the letter-collecting minigame. A random phrase is chosen and shown on a UI bar, and the
 * letter material is set to the next character needed. Each collected letter moves progress
 * forward past spaces and punctuation. When the end is reached, the controller is told and a new
 * phrase starts two seconds later. Load and Save store the phrase index and progress in
 * PlayerPrefs as "index;progress".
 */
using UnityEngine;

public class LetterMinigame : MonoBehaviour{
	public MinigameBar uiBar;
	public string textToComplete = string.Empty;
	private const string prefsKey = "MG";
	private int phraseCount;
	private GameController control;
	/// <summary>
	/// At -1 no index matches, so the first pick accepts any phrase.
	/// </summary>
	private int phraseNum = -1;
	private int progress;


	public void Init(GameController control){
		this.control = control;
		Init();
	}

	private void Init(){
		phraseCount = PhraseFilesManager.GetPhraseCount();
		uiBar.Init();
	}

	public void StartNewPhrase(){
		int index;
		do
			index = UnityEngine.Random.Range(0, phraseCount);
		while(index == phraseNum);
		textToComplete = PhraseFilesManager.GetLetterMinigamePhrase(index);
		phraseNum = index;
		progress = 0;
		uiBar.SetNewPhrase(textToComplete);
		LetterMaterialManager.SetFor(GetNextChar());
	}

	public void LetterCollected(){
		// Always advances at least one character, then skips spaces, newlines, commas, periods and
		// apostrophes; for "a, b" progress goes 0 → 1 (',') → 2 (' ') → 3 ('b').
		do
			progress++;
		while( progress < textToComplete.Length &&
			(textToComplete[progress] == ' ' ||
			  textToComplete[progress] == '\n' ||
			  textToComplete[progress] == ',' ||
			  textToComplete[progress] == '.' ||
			  textToComplete[progress] == '\'' ));
		if(progress < textToComplete.Length){ // textToComplete.Length is set to zero when the coin comes too early and the next minigame has yet started
			LetterMaterialManager.SetFor(GetNextChar());
			uiBar.SetProgress(progress);
		}
		else if(progress == textToComplete.Length){
			PhraseFinished();
		}
	}

	private void PhraseFinished(){
		uiBar.SetProgress(textToComplete.Length);
		control.LetterMinigameFinished(textToComplete);
		// The next phrase starts two seconds later.
		this.Reinvoke(StartNewPhrase, 2f);
	}

	public char GetNextChar(){
		// Requires progress to be below the text length, or the index is out of range.
		return textToComplete[progress];
	}

	private void ClearCurrentSave(){
		PlayerPrefs.SetString(prefsKey, string.Empty);
		PlayerPrefs.Save();
	}
	

	private void Load(){		
		string saveString = PlayerPrefs.GetString(prefsKey, string.Empty);

		if(string.IsNullOrEmpty(saveString))
			StartNewPhrase();
		else{
			// parts[0] is the phrase index and parts[1] the progress, in the format Save writes.
			string[] parts = saveString.Split(';');

			phraseNum = int.Parse(parts[0]);
			textToComplete = PhraseFilesManager.GetLetterMinigamePhrase(phraseNum);
			progress = int.Parse(parts[1]);
			uiBar.SetNewPhrase(textToComplete);
			uiBar.SetProgress(progress);

			LetterMaterialManager.SetFor(GetNextChar());
		}
	}

	private void Save(){
		PlayerPrefs.SetString(prefsKey, "" + phraseNum + ";" + progress);
		PlayerPrefs.Save();
	}
}
