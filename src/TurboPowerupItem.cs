/// <summary>
/// Shop item for the turbo upgrade. The number shown is Powerups.TurboLevel, and a purchase raises
/// that level by one, records the purchase in ShopHistory with the new level, then refreshes the
/// number and the price.
/// </summary>
public class TurboPowerupItem : UpgradablePowerupItem{


	protected override void RefreshNumber(){
		number = Powerups.TurboLevel;

		base.RefreshNumber();
	}

	protected override void AwardItemAndRefresh(){
		Powerups.TurboLevel++;		

		ShopHistory.ItemPurchased(ShopHistory.ItemID.UpgradeTurbo, Powerups.TurboLevel);

		RefreshNumber();
		RefreshPrice();
	}

}
