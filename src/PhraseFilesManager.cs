using UnityEngine;

/// <summary>
/// Loads the slogans and the minigame phrases from the text files in Resources/Phrases. Each file
/// holds phrases separated by a blank line; the line breaks inside a phrase are kept.
/// </summary>
public static class PhraseFilesManager
{
	private static string[] slogans, letterPhrases, wordPhrases, orderPhrases;

	public static string[] GetOrderMinigamePhrases()
	{
		if (orderPhrases == null)
		{
			orderPhrases = Load("Phrases/OrderMinigame");
		}
		return orderPhrases;
	}

	public static string[] GetWordMinigamePhrases()
	{
		if (wordPhrases == null)
		{
			wordPhrases = Load("Phrases/WordMinigame");
		}
		return wordPhrases;
	}

	public static int GetPhraseCount()
	{
		return GetLetterMinigamePhrases().Length;
	}

	public static string GetLetterMinigamePhrase(int index)
	{
		return GetLetterMinigamePhrases()[index];
	}

	public static string GetRandomSlogan()
	{
		if (slogans == null)
		{
			slogans = Load("Phrases/Slogans");
		}
		return slogans.GetRandom();
	}

	private static string[] GetLetterMinigamePhrases()
	{
		if (letterPhrases == null)
		{
			letterPhrases = Load("Phrases/LetterMinigame");
		}
		return letterPhrases;
	}

	private static string[] Load(string path)
	{
		string text = (Resources.Load(path) as TextAsset).text.Replace("\r", string.Empty);
		string[] phrases = text.Split(new string[] { "\n\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < phrases.Length; i++)
		{
			phrases[i] = phrases[i].Trim('\n');
		}
		return phrases;
	}
}
