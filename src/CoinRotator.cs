/*
 * Spins each registered coin about its local Z axis every frame while enabled, fanning the coins
 * 36 degrees apart from a start angle that advances 100 degrees per second. Coins join and leave
 * through a static list shared by all instances, and the object stays active only at high quality.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinRotator : MonoBehaviour
{
	private static List<Transform> coinTransforms = new List<Transform>();
	private float startAngle = 0;
	private float currentAngle;

	public static void AddCoin(Coin coin)
	{
		coinTransforms.Add(coin.transform);
	}

	public static void RemoveCoin(Coin coin)
	{
		coinTransforms.Remove(coin.transform);
	}

	void Awake()
	{
		// Starts disabled, so coins stay still until Run or Unpause.
		enabled = false;
		SetForCurrentQuality();
		QualityManager.QualityChangedEvent += SetForCurrentQuality;
	}

	void OnDestroy()
	{
		QualityManager.QualityChangedEvent -= SetForCurrentQuality;
	}
	
	void Update()
	{
		startAngle += 100 * Time.deltaTime;
		if(startAngle > 360)
			startAngle -= 360;
		// With 3 coins and startAngle 10, the coins get 118, 154 and 190.
		currentAngle = startAngle + coinTransforms.Count * 36f;
		for(int a = 0; a < coinTransforms.Count; a++)
		{
			coinTransforms[a].SetLocalEulerZ(currentAngle);
			currentAngle += 36;
		}
	}

	void SetForCurrentQuality()
	{
		gameObject.SetActive(QualityManager.currentLevel == QualityManager.Level.High);
	}

	public void Run()
	{
		enabled = true;
	}

	public void Stop()
	{
		enabled = false;
	}

	public void Pause()
	{
		enabled = false;
	}

	public void Unpause()
	{
		
		enabled = true;
	}
	
	public void Reset()
	{
		Stop();
		// The list is static, so this empties it for every instance.
		coinTransforms.Clear();
		startAngle = 0;
	}
}
