/// <summary>
/// What a Popup shows and where in the menus it may appear.
/// </summary>
public class PopupData
{
	public enum Type
	{
		Happy,
		Sad,
		Small,
		Large
	}

	/// <summary>
	/// -1 for popups made by the game itself.
	/// </summary>
	public int id;
	public Type type;
	public PopupManager.MenuLocation location;
	public string title;
	public string message;
	public string url;
	/// <summary>
	/// 0 = no sharing, 1 = invite friends, any other value = the share post to offer.
	/// </summary>
	public int shareID;

	public PopupData(int id, Type type, PopupManager.MenuLocation location, string title, string message, string url, int shareID)
	{
		this.id = id;
		this.type = type;
		this.location = location;
		this.title = title;
		this.message = message;
		this.url = url;
		this.shareID = shareID;
	}
}
