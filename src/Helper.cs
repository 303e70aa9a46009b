using System;
using System.Globalization;
using System.Text;

/// <summary>
/// Number, distance and time texts as the UI shows them.
/// </summary>
public static class Helper
{
	private static NumberFormatInfo formatter;

	/// <summary>
	/// Groups thousands with a space, e.g. 1234567 with "n0" gives "1 234 567".
	/// </summary>
	public static IFormatProvider numberFormatter
	{
		get
		{
			if (formatter == null)
			{
				formatter = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
				formatter.NumberGroupSeparator = " ";
				formatter.NumberDecimalSeparator = ",";
			}
			return formatter;
		}
	}

	/// <summary>
	/// The text must hold a whole number, e.g. "1234567" gives "1 234 567".
	/// </summary>
	public static string FormatStringAsNumber(string s)
	{
		return long.Parse(s, CultureInfo.InvariantCulture).ToString("n0", numberFormatter);
	}

	/// <summary>
	/// Metres, written as the pause pane writes distances, e.g. "1234567" gives "1 234 567m".
	/// </summary>
	public static string FormatStringAsDistance(string s)
	{
		return FormatStringAsNumber(s) + "m";
	}

	/// <summary>
	/// E.g. 75 gives "1:15" and 3675 gives "1:01:15".
	/// </summary>
	public static string SecondsToTimeString(int seconds)
	{
		int hours = seconds / 3600;
		int minutes = seconds / 60 % 60;
		int secs = seconds % 60;
		if (hours > 0)
		{
			return hours + ":" + minutes.ToString("00") + ":" + secs.ToString("00");
		}
		return minutes + ":" + secs.ToString("00");
	}

	private static readonly int[] romanValues = new int[] { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
	private static readonly string[] romanNumerals = new string[] { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

	/// <summary>
	/// E.g. 4 gives "IV"; 0 gives an empty string.
	/// </summary>
	public static string IntToRoman(int n)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < romanValues.Length; i++)
		{
			while (n >= romanValues[i])
			{
				sb.Append(romanNumerals[i]);
				n -= romanValues[i];
			}
		}
		return sb.ToString();
	}
}
