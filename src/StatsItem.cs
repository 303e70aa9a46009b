/*
 * Shows one statistic, selected by currentType and formatted for its kind, and lets the player
 * share it. Refresh runs on every enable. ShareAction shares directly when the user HasFB. If the
 * device is only connected, it subscribes to NickRegistration's success and fail events and opens
 * the EULA popup, and either outcome unsubscribes both handlers.
 */
using UnityEngine;



public class StatsItem : MonoBehaviour{
	
	public ShadowedTextMesh statsDisplay;
	
	public Stats.Stat currentType;
	
	
	void OnEnable(){
		Refresh();
	}

	void Refresh(){
		if(currentType == Stats.Stat.TotalPlayersDistance){
			statsDisplay.Text = Helper.FormatStringAsDistance(Stats.TotalDistanceByAllPlayers);
				
		} else {
			int val = Stats.GetStatValue(currentType);
			
			// Both run-time stats are treated as seconds. The finger travel stat is treated as
			// centimetres.
			if(currentType == Stats.Stat.RecordRunTime || currentType == Stats.Stat.OverallRunTime){
				statsDisplay.Text = Helper.SecondsToTimeString(val);
					
			} else if(currentType == Stats.Stat.FingerDistanceTravelled){
				// Integer division drops the remainder, so 250 shows "2m" while exactly 100 still
				// shows "100cm".
				if(val > 100){
					statsDisplay.Text = (val / 100) + "m";
					
				} else{
					statsDisplay.Text = val + "cm";
				}
							
			} else{
				statsDisplay.Text = val.ToString("n0", Helper.numberFormatter);
			}
		}

	}


	void Share(){
		if(currentType != Stats.Stat.TotalPlayersDistance){
			// The enum value doubles as the share ID. The all-players distance comes from
			// Stats.TotalDistanceByAllPlayers because GetStatValue is not used for it.
			FBShareSender.Share((int) currentType, Stats.GetStatValue(currentType));
		
		} else {
			FBShareSender.Share((int) currentType, Stats.TotalDistanceByAllPlayers);
		}
	}
	
	
	void ShareAction(){
		if(User.HasFB()){
			Share();

		} else if(Device.IsConnected()){
			// Removing before adding keeps one subscription to each event when share is tapped
			// repeatedly.
			NickRegistration.SuccessEvent -= UserAddedFB;
			NickRegistration.FailEvent -= UserFailedFB;
			
			NickRegistration.SuccessEvent += UserAddedFB;
			NickRegistration.FailEvent += UserFailedFB;
			
			UIControl.instance.ShowAcceptEULAPopup();
			
		} else{
			ErrorOverlay.Show("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
		}
	}
	
	
	void UserAddedFB(){
		// If success fires while HasFB is still false, both handlers stay subscribed for a later
		// attempt.
		if(User.HasFB()){
			Share();

			NickRegistration.SuccessEvent -= UserAddedFB;
			NickRegistration.FailEvent -= UserFailedFB;
		}
	}

	void UserFailedFB(string reason){
		NickRegistration.SuccessEvent -= UserAddedFB;
		NickRegistration.FailEvent -= UserFailedFB;
	}
	
	
	void OnDestroy(){
		NickRegistration.SuccessEvent -= UserAddedFB;
		NickRegistration.FailEvent -= UserFailedFB;
	}
	
}
