/*
 * Shows or hides a blob shadow according to the quality level, and updates that choice whenever
 * the quality changes. Each frame it follows the bone's x and z.
 */
using UnityEngine;

public class CapShadow : MonoBehaviour
{

	public Transform shadowedBone;
	public Transform shadow;
	
	void Start()
	{
		// Subscribed in Start and removed in OnDestroy, so a destroyed shadow receives no quality
		// events.
		QualityManager.QualityChangedEvent += Reset;
		Reset();
	}

	void OnDestroy()
	{
		QualityManager.QualityChangedEvent -= Reset;
	}

	public void Toggle(bool enable)
	{
		shadow.gameObject.SetActive(enable);
	}

	public void Reset()
	{
		switch (QualityManager.currentLevel)
		{
			case QualityManager.Level.High:
				// On High the blob is used only when the device reports no shadow support.
				Toggle(!Device.SupportsShadows());
				return;
			case QualityManager.Level.Med:
				Toggle(true);
				return;
			case QualityManager.Level.Low:
				Toggle(false);
				return;
		}
	}

	void Update()
	{
		shadow.SetPositionXZ(shadowedBone);
	}
}
