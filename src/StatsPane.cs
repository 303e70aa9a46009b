/*
 * Shows a stats page and an achievements page, hidden behind a loading overlay until stats are
 * fetched. Opening the pane registers for hardware back. Unless the last fetch succeeded, it also
 * hides both pages and calls StatsGetter.GetStats with StatsGettingCompleted as the callback. Tab
 * switches are blocked while isLoading so the overlay cannot be bypassed, and the callback then
 * shows whichever page is current.
 */
using UnityEngine;



public class StatsPane : MonoBehaviour, IHardwareBackable{
	
	public ButtonFlipper buttonFlipper;
	
	int currentPage;
	
	public GameObject statsPage;
	public GameObject achievPage;
	public GameObject loadingOverlay;
	
	
	bool dataCurrent;
	bool isLoading;
	
	
	public void Toggle(bool enable){
		gameObject.SetActive(enable);
		
		if(enable){
			PopupManager.ChangedLocation(PopupManager.MenuLocation.Stats);

			HardwareBackHandler.Register(this);
		
			// dataCurrent becomes true only after a successful fetch. A failed fetch is therefore
			// retried on the next open, while a successful one is not repeated for this
			// component's lifetime.
			if(!dataCurrent){
				isLoading = true;
			
				statsPage.SetActive(false);
				achievPage.SetActive(false);
				loadingOverlay.SetActive(true);
			
				StatsGetter.GetStats(StatsGettingCompleted);
			}
			
			// The logged names match those of the tab switch actions: page 0 logs "STATS BUTTON"
			// and page 1 logs "MISSIONS BUTTON".
			FlurryUniversal.LogEvent(currentPage == 0 ? "STATS BUTTON" : "MISSIONS BUTTON");
			
		} else{
			PopupManager.ChangedLocation(PopupManager.MenuLocation.Main);
			
			HardwareBackHandler.Deregister(this);
		}
	}
	
	
	void SwitchToFirstPageAction(){
		if(!isLoading && currentPage != 0){
			currentPage = 0;
			buttonFlipper.Flip();
			statsPage.SetActive(true);
			achievPage.SetActive(false);
			
			FlurryUniversal.LogEvent("STATS BUTTON");
		}
	}
	
	
	void SwitchToSecondPageAction(){
		if(!isLoading && currentPage != 1){
			currentPage = 1;
			buttonFlipper.Flip();
			statsPage.SetActive(false);
			achievPage.SetActive(true);
			
			FlurryUniversal.LogEvent("MISSIONS BUTTON");
		}
	}
	
	
	public void HardwareBackAction(){
		UIControl.instance.HideStatsAction();
	}
	
	
	/// <summary>
	/// The overlay is removed and the current page is shown whether the fetch succeeded or not.
	/// </summary>
	void StatsGettingCompleted(bool success){
		dataCurrent = success;
		isLoading = false;
		
		loadingOverlay.SetActive(false);
		statsPage.SetActive(currentPage == 0);
		achievPage.SetActive(currentPage == 1);
	}

}
