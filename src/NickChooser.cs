using UnityEngine;

/// <summary>
/// A tap opens the on-screen keyboard; the text typed is shown while typing and becomes the nick
/// when the keyboard is done.
/// </summary>
public class NickChooser : Touchable
{
	public TextMesh display;

	public string nick { get; private set; } = string.Empty;

	TouchScreenKeyboard keyboard;

	public override void OnTouchUp()
	{
		keyboard = TouchScreenKeyboard.Open(nick);
	}

	void Update()
	{
		if (keyboard != null)
		{
			display.text = keyboard.text;
			if (keyboard.done)
			{
				nick = keyboard.text;
				keyboard = null;
			}
		}
	}
}
