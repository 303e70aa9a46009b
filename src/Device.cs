/*
 * Works out the screen's aspect ratio once, on first read of any property, and sorts it into a
 * ScreenRatio bucket; it also wraps checks for network reachability and shadow support.
 */
using UnityEngine;

public static class Device
{
	private static ScreenRatio screenAspect = ScreenRatio.RatioUnset;
	private static float screenAspectRaw;
	private static float uiRange;

	public static ScreenRatio ScreenAspect
	{
		get
		{
			// Every branch of RefreshAspectRatio assigns a bucket other than RatioUnset, so the
			// refresh runs only on the first read.
			if (screenAspect == ScreenRatio.RatioUnset)
			{
				RefreshAspectRatio();
			}
			return screenAspect;
		}
	}

	public static float ScreenAspectRaw
	{
		get
		{
			if (screenAspect == ScreenRatio.RatioUnset)
			{
				RefreshAspectRatio();
			}
			return screenAspectRaw;
		}
	}

	public static float UIRange
	{
		get
		{
			if (screenAspect == ScreenRatio.RatioUnset)
			{
				RefreshAspectRatio();
			}
			return uiRange;
		}
	}

	private static void RefreshAspectRatio()
	{
		// The long side is divided by the short side, so portrait and landscape give the same
		// value: 1080x1920 gives about 1.778.
		screenAspectRaw = (Screen.width > Screen.height) ? ((float)Screen.width / Screen.height) : ((float)Screen.height / Screen.width);
		uiRange = 1f / screenAspectRaw;
		screenAspect = ScreenRatio.RatioUnset;
		if (screenAspectRaw >= 1.32f && screenAspectRaw <= 1.49f)
		{
			screenAspect = ScreenRatio.Ratio43;
		}
		else if (screenAspectRaw > 1.49f && screenAspectRaw <= 1.59f)
		{
			screenAspect = ScreenRatio.Ratio32;
		}
		else if (screenAspectRaw > 1.59f && screenAspectRaw <= 1.74f)
		{
			screenAspect = ScreenRatio.Ratio1610;
		}
		else if (screenAspectRaw > 1.74f)
		{
			// Example: 1.778 is above 1.74, so it lands here and uiRange is 0.5625.
			screenAspect = ScreenRatio.Ratio169;
		}
		else
		{
			// Values below 1.32 fall back to the 4:3 bucket.
			screenAspect = ScreenRatio.Ratio43;
		}
	}

	public static bool IsConnected()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static bool SupportsShadows()
	{
		return SystemInfo.supportsShadows;
	}
}
