using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game from clean saved data, as a first launch, through the example's host.
static class Play
{
	public static void Menu()
	{
		Advertisement.nextResult = ShowResult.Finished;
		PlayerPrefs.DeleteAll();
		UIManager.issoundoff = false;
		Game.Start();
	}

	// Scene_1 loaded first with the level index selected.
	public static TPSA_PlayerController Level(int index = 0)
	{
		PlayerPrefs.DeleteAll();
		UIManager.issoundoff = false;
		PlayerPrefManager.SetSelectedLevels(index);
		Game.Start("Scene_1");
		Game.Frame();
		return Object.FindObjectOfType<TPSA_PlayerController>();
	}

	public static void Run(params string[] commands)
	{
		foreach (string c in commands)
			Assert.Equal("", Game.Run(c));
	}

	// Walks to each pickup and takes it.
	public static void Pick(params string[] pickups)
	{
		foreach (string p in pickups)
			Run("goto " + p, "tap Action", "wait 1.5");
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public static bool Shown(string canvas)
	{
		return Object.FindObjectsOfType<Canvas>().Any(c => c.name == canvas && c.enabled);
	}
}
