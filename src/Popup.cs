/*
 * Spawns one popup at a time under the UI camera, from a prefab chosen by its type. Init wraps the
 * text and sets buttons by shareID: 0 shows neither, 1 shows invite friends, and other values keep
 * share unless the user auto-posts with Facebook. The URL button appears only with a URL, and OK
 * only without a URL and with shareID 0.
 */
using UnityEngine;

public class Popup : MonoBehaviour, IHardwareBackable
{
	public TextMesh titleDisplay;
	public ShadowedTextMesh messageDisplay;
	
	public GameObject shareButton;
	public GameObject inviteFriendsButton;
	public GameObject actionButton;
	public GameObject closeButton;
	public GameObject okButton;

	PopupData data;

	public static Popup instance;

	public static void Create (PopupData data)
	{
		// CloseAction only closes the current popup when its close button is active.
		if (instance != null)
			instance.CloseAction();

		string size;

		switch (data.type)
		{

		case PopupData.Type.Happy:
			size = "Happy";
			break;

		case PopupData.Type.Sad:
			size = "Sad";
			break;

		case PopupData.Type.Small:
			size = "Small";
			break;

		default:
			size = "Large";
			break;

		}

		Object prefab = Resources.Load("Prefabs/Popups/Popup" + size);

		instance = CreationHelper.SpawnLocal<Popup>(prefab, UICam.Get().transform, new Vector3(0f, 0f, 4f));

		instance.Init(data);
	}


	void Init (PopupData data)
	{
		titleDisplay.text = data.title.FitIn(18, true);
		messageDisplay.Text = data.message.FitIn(35, true);

		this.data = data;

		if (data.shareID == 0)
		{
			inviteFriendsButton.SetActive(false);
			shareButton.SetActive(false);
		}
		else if (data.shareID == 1)
		{
			inviteFriendsButton.SetActive(true);
			shareButton.SetActive(false);
		}
		else
		{
			inviteFriendsButton.SetActive(false);

			if (User.HasFB() && User.WantsAutoPost)
			{
				actionButton.transform.SetLocalPositionX(0f);
				shareButton.SetActive(false);
			}
		}

		if (string.IsNullOrEmpty(data.url))
		{
			actionButton.SetActive(false);
		}

		if (okButton)
			okButton.SetActive(string.IsNullOrEmpty(data.url) && (data.shareID == 0));

		HardwareBackHandler.Register(this);
	}


	void Close ()
	{
		HardwareBackHandler.Deregister(this);
		Destroy(gameObject);
	}

	void CloseAction ()
	{
		if (closeButton.activeSelf)
			Close();
	}


	void OpenURLAction ()
	{
		if (!string.IsNullOrEmpty(data.url))
			Application.OpenURL(data.url);

		// Without an active close button, the popup closes itself after the URL action, so it
		// cannot stay open.
		if (!closeButton.activeSelf)
			Close();
	}

	void ShareAction ()
	{
		if (data.shareID == 1)
			FacebookUniversal.InviteFriends();
		else
			FBShareSender.Share(data.shareID, -1);
	}

	public void HardwareBackAction ()
	{
		if (closeButton.activeSelf)
			CloseAction();
	}
}
