// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): the ad service shows nothing; it is
// ready once initialized and reports each video at once with nextResult (Finished unless a test
// sets another).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static ShowResult nextResult = ShowResult.Finished;
		public static bool isInitialized { get; private set; }
		public static void Initialize(string gameId) { isInitialized = true; }
		public static bool IsReady(string placementId) { return isInitialized; }
		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("(ad " + placementId + ": " + nextResult + ")");
			if (options != null && options.resultCallback != null)
				options.resultCallback(nextResult);
		}
	}
}

namespace UnityEngine.Advertisements.Android
{
	// The SDK's Android namespace, which a script imports; nothing in it is used.
	public static class AndroidAdvertisement { }
}
