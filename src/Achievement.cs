/*
 * Tracks one achievement's progress through an ordered list of numeric thresholds, one threshold
 * per tier. completedTiers holds a flag per threshold. tier is derived from those flags by
 * CalcTier after Reset or SetCompletion, and TryToAdvance increments it. Tiers unlock one at a
 * time in order, and each unlock fires the static UnlockedEvent with a share ID of shareIDOffset
 * plus the tier index.
 */
using EventExtensions;

using UnityEngine;



public class Achievement
		{
	
	int[] tiers;
	int tier;
	
	public bool[] completedTiers;
	
	protected string name;
	string description;
	public int shareIDOffset;
	
	public static event EventDelegate<int, string> UnlockedEvent;
	
	
	public Achievement(string name, string description, int[] tiers, int shareIDOffset){
		this.name = name;
		this.description = description;
		this.tiers = tiers;
		this.shareIDOffset = shareIDOffset;
		
		Reset();
	}
	
	
	/// <summary>
	/// tier becomes one past the highest completed index, and gaps are ignored. For example, flags
	/// {true,false,true} give tier 3, and all false gives 0.
	/// </summary>
	void CalcTier(){
		tier = 0;
		
		for(int i = completedTiers.Length - 1; i >= 0; i--){
			if(completedTiers[i]){
				tier = i + 1;
				break;
			}
		}
	}
	
	
	public virtual string GetName(int tier = 1){
		return name + " " + Helper.IntToRoman(tier);
	}
	
	/// <summary>
	/// Here tier is a zero-based index into the thresholds, and the threshold fills the {0} slot of
	/// the description format string.
	/// </summary>
	public string GetDescription(int tier){
		return string.Format(description, tiers[tier]);
	}
	
	
	public int GetCurrentShareID(){
		return GetShareID(tier);
	}
	
	public int GetShareID(int tier){
		return shareIDOffset + tier;
	}
	
	
	/// <summary>
	/// At most one tier unlocks per call. With thresholds {10,50} at tier 0, a val of 60 completes
	/// only tier 1, and a second call is needed for tier 2. The event fires before the flag is set,
	/// with share ID offset plus the old tier and the one-based name of the tier just reached.
	/// </summary>
	public bool TryToAdvance(int val){
		if(tier < tiers.Length && val >= tiers[tier]){
			UnlockedEvent.Fire(GetCurrentShareID(), GetName(tier + 1));
			
			completedTiers[tier] = true;
			tier++;
			
			return true;
		}
		
		return false;
	}
	
	
	public void SetCompletion(bool[] completion){
		completedTiers = completion;
		
		CalcTier();
	}
	

	public void Reset(){
		SetCompletion(new bool[tiers.Length]);
	}
	
	/// <summary>
	/// tier is one-based here, so IsUnlocked(1) reads completedTiers[0] and IsFinished checks the
	/// last threshold.
	/// </summary>
	public bool IsUnlocked(int tier){
		return completedTiers[tier - 1];
	}
	
	public bool IsFinished(){
		return IsUnlocked(tiers.Length);
	}
}
