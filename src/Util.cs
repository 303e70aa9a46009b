/*
 * Small helpers: a random pick and an in-place shuffle of arrays using Unity's random generator,
 * readable text for flat and jagged arrays, and conversions of bool to "YES"/"NO", "1"/"0" and
 * 1/0.
 */
using System;
using System.Text;
using UnityEngine;

public static class ArrayExtensions
{
	public static T GetRandom<T>(this T[] array)
	{
		// The int overload of Random.Range excludes its upper bound, so every index from 0 to
		// Length-1 can be chosen. An empty array gives default(T).
		return (array.Length != 0) ? array[UnityEngine.Random.Range(0, array.Length)] : default(T);
	}

	public static T[] Shuffle<T>(this T[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			// j ranges over 0..i inclusive, giving every ordering an equal chance (Fisher–Yates).
			// The input array itself is changed and then returned.
			int j = UnityEngine.Random.Range(0, i + 1);
			T t = array[i];
			array[i] = array[j];
			array[j] = t;
		}
		return array;
	}

	public static string ToPrintableString<T>(this T[] array)
	{
		if (array.Length > 0)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// For example, {1, 2, 3} prints as "{1, 2, 3}".
			stringBuilder.Append('{').Append(array[0]);
			for (int i = 1; i < array.Length; i++)
			{
				stringBuilder.Append(", ").Append(array[i]);
			}
			stringBuilder.Append("}");
			return stringBuilder.ToString();
		}
		return "{}";
	}

	public static string ToPrintableString<T>(this T[][] array)
	{
		if (array.Length > 0)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Each row goes on its own tab-indented line, so {{1}, {2, 3}} gives "{\n\t{1},\n\t{2,
			// 3}\n}".
			stringBuilder.Append("{\n\t").Append(array[0].ToPrintableString<T>());
			for (int i = 1; i < array.Length; i++)
			{
				stringBuilder.Append(",\n\t").Append(array[i].ToPrintableString<T>());
			}
			stringBuilder.Append("\n}");
			return stringBuilder.ToString();
		}
		return "{}";
	}
}

public static class BoolExtensions
{
	public static string ToYesNoString(this bool boolean)
	{
		return boolean ? "YES" : "NO";
	}

	public static string ToBitString(this bool boolean)
	{
		return boolean ? "1" : "0";
	}

	public static int ToBit(this bool boolean)
	{
		return boolean ? 1 : 0;
	}
}
