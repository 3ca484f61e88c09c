// Stand-ins for outside code the scripts call: the water package's WaterBase (an empty component),
// the phone's share sheet (SocialNetworks, records and prints what was shared) and the interstitial
// ad service (GoogleAdsManager, counts and prints each interstitial).
using System;
using UnityEngine;

public class WaterBase : MonoBehaviour { }

public static class SocialNetworks
{
	public static string lastShared;
	public static void ShareURL(string title, string url)
	{
		lastShared = title + " " + url;
		Console.WriteLine("(shares " + lastShared + ")");
	}
}

public class GoogleAdsManager : MonoBehaviour
{
	public static GoogleAdsManager Instance;
	public int interstitialsShown;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (Instance != this)
			Destroy(gameObject);
	}

	public void ShowInterstitial()
	{
		interstitialsShown++;
		Console.WriteLine("(interstitial ad " + interstitialsShown + ")");
	}
}
