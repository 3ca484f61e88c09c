/*
 * xUnit checks of the main menu scene: canvas navigation and the exit prompt, saved sound and
 * vibration settings, rewarded and interstitial ads, store links and sharing, level unlocking and
 * loading, loading tips and the rotating promotion button. Tests drive it with tap, key and wait
 * commands through Play.Run and Game.Wait. They read results from PlayerPrefManager, scene objects
 * and recorded values such as Application.openedURL, SocialNetworks.lastShared and
 * GoogleAdsManager.interstitialsShown. Game.Start relaunches with the saved prefs intact, which is
 * how saving is checked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Looked up on every read rather than cached, so it finds whichever UIManager the current
	/// scene holds.
	/// </summary>
	static UIManager UI { get { return Object.FindObjectOfType<UIManager>(); } }

	/// <summary>
	/// Finds a setting's OFF overlay, a child of its On button under the main menu background; the
	/// overlay being active marks the setting as off.
	/// </summary>
	static GameObject Off(string setting)
	{
		return GameObject.Find("UI").transform.Find("MainMenuCanvas/BG/" + setting + "OnButton/" + setting + "OFFButton").gameObject;
	}

	[Fact]
	public void NavigationShowsOneCanvasAtATimeAndEscapeWaitsForNo()
	{
		Play.Menu();
		Assert.True(Play.Shown("MainMenuCanvas"));
		// Game.Show lists the visible canvases, and a list of only MainMenuCanvas means one canvas
		// is shown.
		Assert.Contains("Canvases: MainMenuCanvas\n", Game.Show());
		Play.Run("tap Play");
		Assert.Contains("Canvases: LevelSelectionCanvas\n", Game.Show());
		Play.Menu();
		// Escape on the main menu swaps it for ExitCanvas.
		Play.Run("key Escape");
		Assert.True(Play.Shown("ExitCanvas") && !Play.Shown("MainMenuCanvas"));
		// After No, Escape brings the exit panel back again.
		Play.Run("tap No", "key Escape");
		Assert.True(Play.Shown("ExitCanvas"));
		// quitRequested is cleared first, so only the Yes tap can set it.
		Application.quitRequested = false;
		Play.Run("tap Yes");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void EscapeOffTheMainMenuShowsNoExitPanel()
	{
		Play.Menu();
		Play.Run("tap Play", "key Escape");
		Assert.True(Play.Shown("LevelSelectionCanvas") && !Play.Shown("ExitCanvas"));
	}

	[Fact]
	public void SettingsFlipTheirOverlaysSaveAndComeBackOnTheNextLaunch()
	{
		Play.Menu();
		// Fresh prefs read 0, but after Play.Menu music and vibration read 1, meaning on.
		Assert.Equal(1, PlayerPrefManager.GetMusicValue());
		Assert.Equal(1, PlayerPrefManager.GetVibrationValue());
		SoundManager sound = SoundManager.Instance;
		// Tapping each On button turns its setting off: the OFF overlay shows, the pref saves 0
		// and both audio sources go silent.
		Play.Run("tap MusicOnButton", "tap SoundOnButton", "tap VibrationOnButton");
		foreach (string s in new[] { "Music", "Sound", "Vibration" })
			Assert.True(Off(s).activeSelf);
		Assert.Equal(0, PlayerPrefManager.GetMusicValue());
		Assert.Equal(0, PlayerPrefManager.GetSoundValue());
		Assert.Equal(0, PlayerPrefManager.GetVibrationValue());
		Assert.Equal(0, sound._bgMusic.volume);
		Assert.Equal(0, sound._audio.volume);
		Assert.True(UIManager.issoundoff);
		Assert.Contains(sound.buttonClickSFX, sound._audio.played);

		// A new run of the program reads the saved values.
		Game.Start();
		Game.Frame();
		Assert.True(Off("Music").activeSelf);
		Assert.True(Off("Sound").activeSelf);
		Assert.Equal(0, SoundManager.Instance._bgMusic.volume);
		// Tapping again turns music and sound back on, restoring volume 1 and clearing issoundoff.
		Play.Run("tap MusicOnButton", "tap SoundOnButton");
		Assert.False(Off("Music").activeSelf);
		Assert.Equal(1, PlayerPrefManager.GetSoundValue());
		Assert.Equal(1, SoundManager.Instance._audio.volume);
		Assert.False(UIManager.issoundoff);
	}

	[Fact]
	public void RewardedAdFromAddCashPaysIntoTheCashText()
	{
		Play.Menu();
		// AddCash shows the watch-ad image; a finished ad pays 100 into the cash text and keeps
		// level selection on screen.
		Play.Run("tap Play", "tap AddCash");
		Assert.True(UI.watchAdImage.activeSelf);
		Play.Run("tap WatchAd");
		Assert.True(Play.Shown("LevelSelectionCanvas"));
		Assert.Equal("100", Play.Find<Text>("Cash").text);
		Play.Run("tap Cancel");
		Assert.False(UI.watchAdImage.activeSelf);
		Assert.True(Play.Shown("LevelSelectionCanvas"));
	}

	[Fact]
	public void SkippedOrFailedAdGivesNothing()
	{
		Play.Menu();
		Play.Run("tap Play");
		// Advertisement.nextResult sets the outcome the ad reports, and Skipped and Failed each go
		// through the same taps.
		foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed })
		{
			Advertisement.nextResult = result;
			Play.Run("tap AddCash", "tap WatchAd");
		}
		// Restored to Finished before the asserts, which expect no cash paid and no watched video
		// recorded.
		Advertisement.nextResult = ShowResult.Finished;
		Assert.Equal(0, PlayerPrefManager.GetCash());
		Assert.False(UnityAdsManager.Instance.isVideoWatched);
	}

	[Fact]
	public void LinksOpenTheStoreAndShareTheGame()
	{
		Play.Menu();
		// More opens a developer page, while Rate and Share both point at the game's store details
		// page.
		Play.Run("tap More");
		Assert.Contains("developer?id=", Application.openedURL);
		Play.Run("tap Rate");
		Assert.Contains("details?id=com.example.crimegame", Application.openedURL);
		Play.Run("tap Share");
		Assert.Contains("details?id=com.example.crimegame", SocialNetworks.lastShared);
	}

	[Fact]
	public void CompletedLevelsOpenTheirButtonsAndAnOpenLevelLoadsAfterTheAd()
	{
		Play.Menu();
		// Two completed levels, read on the next launch, open buttons 0 to 2 and lock the rest.
		PlayerPrefManager.SetCompletedLevels(2);
		Game.Start();
		LevelManager levels = Object.FindObjectOfType<LevelManager>();
		Game.Frame();
		for (int i = 0; i < 9; i++)
		{
			// Button i is open when i is at most the completed count, so 2 gives three open
			// buttons; locked ones show their lock panel.
			Assert.Equal(i <= 2, levels.levelButton[i].interactable);
			Assert.Equal(i > 2, levels.LockedLevelsPanel[i].activeSelf);
		}
		Play.Run("tap Play");
		// Game.Run returns its report as text, and a locked button reports that it takes no tap.
		Assert.Equal("Level4 takes no tap.\n", Game.Run("tap Level4"));
		// Level3 is index 2 and is saved as the selected level.
		Play.Run("tap Level3");
		Assert.Equal(2, PlayerPrefManager.GetSelectedLevels());
		Assert.True(Play.Shown("LoadingCanvas"));
		// The interstitial shows after half a second, but the scene only switches after about 4.5
		// seconds.
		Assert.Equal(0, GoogleAdsManager.Instance.interstitialsShown);
		Game.Wait(0.5f);
		Assert.Equal(1, GoogleAdsManager.Instance.interstitialsShown);
		Game.Wait(3.9f);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Game.Wait(0.2f);
		Assert.Equal("Scene_1", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LockedIndexKeepsThePreviousSelectionAndStillLoads()
	{
		Play.Menu();
		PlayerPrefManager.SetSelectedLevels(0);
		// Index 5 is locked with nothing completed, so the saved selection stays 0, yet Scene_1
		// still loads after the delay.
		Object.FindObjectOfType<LevelManager>().SelectLevel(5);
		Game.Wait(4.6f);
		Assert.Equal(0, PlayerPrefManager.GetSelectedLevels());
		Assert.Equal("Scene_1", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void UnlockAllOpensEveryLevel()
	{
		Play.Menu();
		// UnlockAll saves 8 completed levels, opening all nine buttons 0 to 8; the second Play tap
		// reopens level selection to read them.
		Play.Run("tap Play", "tap UnlockAll", "wait 0.1", "tap Play");
		Assert.Equal(8, PlayerPrefManager.GetCompletedLevels());
		foreach (Button b in Object.FindObjectOfType<LevelManager>().levelButton)
			Assert.True(b.interactable);
	}

	[Fact]
	public void LoadingCanvasShowsATip()
	{
		Play.Menu();
		GeneratingRandomtips tips = Object.FindObjectOfType<GeneratingRandomtips>();
		Play.Run("tap Play", "tap Level1");
		// The info text starts with the hint prefix, and the rest must be one of the entries in
		// tips.
		Assert.Contains("  Tip: Hint :  ", Game.Show());
		Assert.Contains(tips.info.text.Substring("Hint :  ".Length), tips.tips);
	}

	[Fact]
	public void PromotionChangesIconEveryThreeSecondsAndOpensItsLink()
	{
		Play.Menu();
		IACP iacp = Object.FindObjectOfType<IACP>();
		// The first icon is sampled at 1.5 seconds, then each further 3-second wait must show a
		// different sprite, twenty times.
		Game.Wait(1.5f);
		List<Sprite> shown = new List<Sprite> { iacp.btnIAP.image.overrideSprite };
		for (int i = 0; i < 20; i++)
		{
			Game.Wait(3);
			shown.Add(iacp.btnIAP.image.overrideSprite);
			Assert.NotEqual(shown[i], shown[i + 1]);
		}
		Play.Run("tap Promotion");
		// Promotion opens the link at the same index as the icon last shown.
		Assert.Equal(iacp.gameLinks[System.Array.IndexOf(iacp.gameIcons, shown[20])], Application.openedURL);
	}
}
