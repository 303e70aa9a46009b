/// <summary>
/// Hands all of its data to Achievement and returns the same name for every tier.
/// </summary>
public class SingleTierAchievement : Achievement
{
	public SingleTierAchievement(string name, string description, int[] tiers, int shareIDOffset) : base(name, description, tiers, shareIDOffset)
	{
	}

	public override string GetName(int tier = 1)
	{
		return name;
	}
}
