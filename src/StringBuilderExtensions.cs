using System.Text;

public static class StringBuilderExtensions
{
	/// <summary>
	/// Removes the last character; an empty builder is left as it is.
	/// </summary>
	public static void RemoveLast(this StringBuilder sb)
	{
		if (sb.Length > 0)
		{
			sb.Length--;
		}
	}
}
