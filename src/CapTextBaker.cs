/*
 * Renders a TextMesh once into the Cap texture through a disabled camera. Static calls go through
 * the last-awoken instance to set the text, strip one trailing newline and render at once; shop
 * mode shows an extra object and bakes empty text. After the app resumes, Update renders once more
 * and then disables itself.
 */
using UnityEngine;

public class CapTextBaker : MonoBehaviour
{

	static CapTextBaker instance;
	
	Camera cam;
	public GameObject displayObject;
	TextMesh display;
	public GameObject shopDisplayObject;
	

	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start()
	{
		cam = GetComponent<Camera>();
		display = displayObject.GetComponent<TextMesh>();
		// The camera stays disabled so that it renders only on the explicit Render calls.
		cam.enabled = false;
	}
	
	// disable after one frame
	void Update()
	{
		cam.Render();
        enabled = false;
	}
	
	public static void Bake(string text)
	{
		instance.InternalBake(text);
	}

	void InternalBake(string text)
	{
		displayObject.SetActive(false);
		// Only one trailing newline is removed; empty text is passed on unchanged.
		if (text.Length > 0 && text[text.Length - 1] == '\n')
		{
			text = text.Substring(0, text.Length - 1);
		}
		display.text = text;
		displayObject.SetActive(true);
		cam.Render();
	}

	public static void BakeShop()
	{
		instance.shopDisplayObject.SetActive(true);
		instance.InternalBake(string.Empty);
	}

	public static void LeaveShop()
	{
		instance.shopDisplayObject.SetActive(false);
	}

    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            enabled = true;
        }
    }

}
