/*
 * Switches the shop between two panes: the powerup pane as page 0 and the item set pane as page 1,
 * with a ButtonFlipper marking the active tab. Opening registers for hardware back and logs the
 * current page. Closing finishes purchasing, saves Stats and returns to page 0 with powerups
 * shown, so the shop reopens on powerups.
 */
using UnityEngine;



public class ShopPane : MonoBehaviour, IHardwareBackable
		{
	
	int currentPage;
	
	public PowerupPane powerupPane;
	public ItemSetPane itemSetPane;
	public ButtonFlipper buttonFlipper;
	
	
	void Awake(){
		powerupPane.Toggle(true);
		itemSetPane.Toggle(false);
	}

	
	public void Toggle(bool enable){
		gameObject.SetActive(enable);
		
		if(enable){
			HardwareBackHandler.Register(this);
			
			FlurryUniversal.LogEvent(currentPage == 0 ? "SHOP BUTTON" : "SHOP HERO BUTTON");
		
		} else{
			ShopHistory.PurchasingFinished();
			
			Stats.Save();
			
			currentPage = 0;
			buttonFlipper.Reset();
			itemSetPane.Toggle(false);
			powerupPane.Toggle(true);
			
			HardwareBackHandler.Deregister(this);
		}
	}
	
	
	void SwitchPaneToCurrent(){
		if(currentPage == 0){
			powerupPane.Toggle(true);
			itemSetPane.Toggle(false);
		
		} else{
			powerupPane.Toggle(false);
			itemSetPane.Toggle(true);
		}
	}

	void SwitchToFirstPageAction(){
		// The guard keeps the flipper in step with currentPage. Flipping when the active tab is
		// tapped again would show the wrong tab as selected.
		if(currentPage != 0){
			buttonFlipper.Flip();
			currentPage = 0;
			SwitchPaneToCurrent();
			
			FlurryUniversal.LogEvent("SHOP BUTTON");
		}
	}
	
	
	void SwitchToSecondPageAction(){
		if(currentPage != 1){
			buttonFlipper.Flip();
			currentPage = 1;
			SwitchPaneToCurrent();
			
			FlurryUniversal.LogEvent("SHOP HERO BUTTON");
		}
	}


	public void HardwareBackAction(){
		UIControl.instance.HideShopAction();
	}
}
