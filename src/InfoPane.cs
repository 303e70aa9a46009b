/*
 * Paged help viewer. A wrapping page index chooses which texture the page material shows. Opening
 * resets to page 0 and registers for hardware back, which routes to the UI control's close action.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoPane : MonoBehaviour, IHardwareBackable
{
	public UIControl control;
	public static Texture2D[] loadedPages;
	public Material pageMat;
	public Texture2D[] pages;
	public Transform pagePlane;

	int currentPage;
	int totalPages;

	void Awake ()
	{
		// When loadedPages holds any pages, they replace the inspector array and are copied into a
		// new six-slot array.
		if (loadedPages != null && loadedPages.Length > 0)
		{
			pages = new Texture2D[6];
			loadedPages.CopyTo(pages, 0);
		}

		totalPages = pages.Length;
		pagePlane.localScale = Device.UIRange / 0.5625f * 2f * Vector3.one;
	}


	public bool IsActive ()
	{
		return gameObject.activeSelf;
	}

	public void Toggle (bool enable)
	{
		gameObject.SetActive(enable);

		if (enable)
		{
			Reset();
			HardwareBackHandler.Register(this);
		}
		else
			HardwareBackHandler.Deregister(this);
	}


	void SwitchToCurrentPage ()
	{
		pageMat.mainTexture = pages[currentPage];
	}

	void ChangePage (int diff)
	{
		currentPage += diff;

		// Wraps by one lap: with 6 pages, page 5 plus 1 gives 0, and page 0 minus 1 gives 5.
		if (currentPage < 0)
			currentPage += totalPages;
		else if (currentPage >= totalPages)
			currentPage -= totalPages;

		SwitchToCurrentPage();
	}

	void Reset ()
	{
		currentPage = 0;
		SwitchToCurrentPage();
	}


	void PageUpAction ()
	{
		ChangePage(1);
	}

	void PageDownAction ()
	{
		ChangePage(-1);
	}


	public void HardwareBackAction ()
	{
		control.InfoCloseAction();
	}
}
