using System.Collections.Generic;

/// <summary>
/// A stack of back-button handlers: Escape goes to the one registered last.
/// </summary>
public static class HardwareBackHandler
{
	private static List<IHardwareBackable> handlers = new List<IHardwareBackable>();

	static HardwareBackHandler()
	{
		EscapeListener.EscapeEvent += BackPressed;
	}

	public static void Register(IHardwareBackable b)
	{
		handlers.Add(b);
	}

	public static void Deregister(IHardwareBackable b)
	{
		handlers.Remove(b);
	}

	private static void BackPressed()
	{
		if (handlers.Count > 0)
		{
			handlers[handlers.Count - 1].HardwareBackAction();
		}
	}
}
