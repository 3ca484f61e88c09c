using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos. Kept across scenes; a finished video sets isVideoWatched and adds the reward
/// to the saved cash.
/// </summary>
public class UnityAdsManager : MonoBehaviour {

	public static UnityAdsManager Instance;
	public string gameId = "1000000";
	public string rewardedPlacementId = "rewardedVideo";
	public int rewardCash = 100;
	public bool isVideoReady;
	public bool isVideoWatched;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad (this.gameObject);
			Advertisement.Initialize (gameId);
		}
		else if (this != Instance)
		{
			Destroy (this.gameObject);
		}
	}

	void Update () {
		isVideoReady = Advertisement.IsReady (rewardedPlacementId);
	}

	public void ShowUnityRewardedVideoAd()
	{
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShowResult;
		Advertisement.Show (rewardedPlacementId, options);
	}

	// A skipped or failed video gives nothing.
	void HandleShowResult(ShowResult result)
	{
		if (result == ShowResult.Finished)
		{
			isVideoWatched = true;
			PlayerPrefManager.SetCash (PlayerPrefManager.GetCash () + rewardCash);
		}
	}
}
