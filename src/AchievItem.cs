/*
 * Shows one achievement tier as a list entry and lets the player share it once that tier is
 * unlocked. Each time the object is enabled, Refresh reads the name, description and unlock state
 * from Achievements. ShareAction shares at once when the user HasFB. Otherwise, if the device is
 * connected, it opens the EULA popup and waits on User.LoggedIntoFB to retry the share.
 */
using UnityEngine;



public class AchievItem : MonoBehaviour{
		
	public ShadowedTextMesh achievNameDisplay;
	public ShadowedTextMesh achievDescDisplay;
	
	public Achievements.Type achievType;
	public int achievTier;
	
	public int shareID;
	
	
	public GameObject shareButton;
	public GameObject medal;

	
	void OnEnable(){
		Refresh();
	}
	
	void Refresh(){
		achievNameDisplay.Text = Achievements.GetName(achievType, achievTier);
		achievDescDisplay.Text = Achievements.GetDescription(achievType, achievTier - 1).FitIn(25, false);

		bool isUnlocked = Achievements.IsUnlocked(achievType, achievTier);
		medal.SetActive(isUnlocked);
		shareButton.SetActive(isUnlocked);
	}

	
	void ShareAction(){
		if(User.HasFB()){
			FBShareSender.Share(shareID, -1);
			
		} else if(Device.IsConnected()){
			UIControl.instance.ShowAcceptEULAPopup();
			
			// Removing the handler before adding it keeps it subscribed at most once, even when
			// share is tapped repeatedly.
			User.LoggedIntoFB -= UserAddedFB;
			User.LoggedIntoFB += UserAddedFB;
			
		} else{
			ErrorOverlay.Show("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
		}
	}

	
	void UserAddedFB(){
		if(User.HasFB()){
			FBShareSender.Share(shareID, -1);
		
			// The handler unsubscribes only after a share has gone out, so a LoggedIntoFB that
			// fires while HasFB is still false leaves it waiting for the next one.
			User.LoggedIntoFB -= UserAddedFB;
		}
	}
	
	
	void OnDestroy(){
		User.LoggedIntoFB -= UserAddedFB;
	}

}
