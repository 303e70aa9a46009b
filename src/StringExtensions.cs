using System.Text;

public static class StringExtensions
{
	/// <summary>
	/// Word-wraps the text to lines of at most lineLength characters; a longer word gets a line of
	/// its own. With keepLineBreaks the text's own line breaks stay (blank lines too), otherwise
	/// they count as spaces.
	/// </summary>
	public static string FitIn(this string s, int lineLength, bool keepLineBreaks = false)
	{
		if (!keepLineBreaks)
		{
			s = s.Replace('\n', ' ');
		}
		StringBuilder result = new StringBuilder();
		string[] paragraphs = s.Split('\n');
		for (int i = 0; i < paragraphs.Length; i++)
		{
			if (i > 0)
			{
				result.Append('\n');
			}
			int currentLineLength = 0;
			foreach (string word in paragraphs[i].Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				if (currentLineLength == 0)
				{
					result.Append(word);
					currentLineLength = word.Length;
				}
				else if (currentLineLength + 1 + word.Length <= lineLength)
				{
					result.Append(' ').Append(word);
					currentLineLength += 1 + word.Length;
				}
				else
				{
					result.Append('\n').Append(word);
					currentLineLength = word.Length;
				}
			}
		}
		return result.ToString();
	}

	/// <summary>
	/// Cuts the text to at most length characters.
	/// </summary>
	public static string ShortenTo(this string s, int length)
	{
		return (s.Length > length) ? s.Substring(0, length) : s;
	}
}
