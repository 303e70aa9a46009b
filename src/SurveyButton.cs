/*
 * Keeps the survey button visible only if SurveyManager.ShouldShowButton holds at Start, and hides
 * it for good once RewardReceivedEvent fires.
 */
using UnityEngine;



public class SurveyButton : MonoBehaviour
		{
	
	void Start()
	{	
		if(SurveyManager.ShouldShowButton()){
			SurveyManager.RewardReceivedEvent += SurveyRewardReceived;
		
		} else{
			gameObject.SetActive(false);
		}
	}
	
	
	void SurveyRewardReceived()
	{
		gameObject.SetActive(false);
		
		SurveyManager.RewardReceivedEvent -= SurveyRewardReceived;
	}
	
	void OnDestroy()
	{
		// Removing a handler that was never added does nothing, so this also holds when Start hid
		// the button without subscribing.
		SurveyManager.RewardReceivedEvent -= SurveyRewardReceived;
	}
	
}
