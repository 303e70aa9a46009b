using UnityEngine;

public class MinigameCoin : Coin{
	/// <summary>
	/// Reports visibility to the controller each time a pooled minigame coin is activated or
	/// deactivated.
	/// </summary>
	private void OnEnable(){
		GameController.instance.MinigameCoinBecameVisible();
	}

	private void OnDisable(){
		GameController.instance.MinigameCoinBecameInvisible();
	}
}
