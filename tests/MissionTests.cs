/*
 * xUnit checks of the mission flow in Scene_1: level setup and HUD text, the timer of level index
 * 4, pause and its menu, the objectives and health-buy panels, and winning and losing. Each test
 * starts a level with Play.Level, then advances time and reads GameManager.Instance,
 * Time.timeScale, saved progress and which canvases Play.Shown reports.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MissionTests
{
	static GameManager GM { get { return GameManager.Instance; } }

	[Fact]
	public void LevelSetupActivatesTheLevelAndShowsItsHud()
	{
		// Only level index 2 is active, the player stands at its PlayerStart, and the HUD shows it
		// as 3 of 8.
		TPSA_PlayerController pc = Play.Level(2);
		for (int i = 0; i < 9; i++)
			Assert.Equal(i == 2, GM.Levels[i].activeSelf);
		Assert.Equal(GM.Levels[2].transform.Find("PlayerStart").position, pc.transform.position);
		Assert.Equal(" 2 / 2", GM.remainingEnemyText.text);
		Assert.Equal(" 3 / 8", GM.currentLevelText.text);
		// Level index 2 has no timer, so the time text stays off.
		Assert.False(GM.TimeText.enabled);
		Assert.Equal(0.1f, Play.Find<AudioSource>("AudioEnv").volume);
	}

	[Fact]
	public void OnlyLevelFiveIsTimedAndLostWhenTimeRunsOutAndSoundOffMutesTheScene()
	{
		Play.Level(4);
		Assert.True(GM.TimeText.enabled && GM.timeImage.enabled);
		Game.Wait(1.5f);
		// At 1.5 seconds into a 90-second limit the text reads 88/90.
		Assert.Equal("88/90", GM.TimeText.text);
		// Once the limit has passed, the level is lost with the time message.
		Game.Wait(90.3f);
		Assert.Equal("You Could Not Kill Enemies in Time", GM.msg.text);
		Assert.True(GM.isGameOver && Play.Shown("GameOverCanvas"));
		// With issoundoff set before the reload, the scene's ambient source starts at volume 0
		// instead of 0.1.
		UIManager.issoundoff = true;
		Game.Start("Scene_1");
		Game.Frame();
		Assert.Equal(0, Play.Find<AudioSource>("AudioEnv").volume);
	}

	[Fact]
	public void PauseStopsTimeAfterTheAdAndResumeHomeRetryLeaveIt()
	{
		Play.Level(0);
		Play.Run("key Escape");
		Assert.True(Play.Shown("PauseCanvas") && !Play.Shown("HUD"));
		Assert.Equal(0, GoogleAdsManager.Instance.interstitialsShown);
		// The interstitial appears after a short delay, and only then is time frozen.
		Game.Wait(0.3f);
		Assert.Equal(1, GoogleAdsManager.Instance.interstitialsShown);
		Assert.Equal(0, Time.timeScale);
		Play.Run("tap Resume");
		Assert.True(Play.Shown("HUD") && Time.timeScale == 1);
		Play.Run("tap Pause", "wait 0.5", "tap Home");
		Assert.True(Play.Shown("LoadingCanvas"));
		Game.Wait(2);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

		Play.Level(0);
		// Retry before the pause's freeze still loads.
		Play.Run("tap Pause", "tap Retry", "wait 2");
		Assert.Equal("Scene_1", SceneManager.GetActiveScene().name);
		Assert.True(Play.Shown("HUD"));
	}

	[Fact]
	public void ObjectivesPanelFreezesTheGameUntilClosed()
	{
		TPSA_PlayerController pc = Play.Level(0);
		// Objectives freezes time and takes control from both the player and the camera; a second
		// tap gives all of it back.
		Play.Run("tap Objectives");
		Assert.True(GM.showOjectives.activeSelf);
		Assert.Equal("Take A Weapon From Gun Shop", GM.obj1Text.text);
		Assert.Equal("Kill 2 Enemies ", GM.obj2Text.text);
		Assert.Equal(0, Time.timeScale);
		Assert.False(pc.CanControll || pc.PCamera.CanControll);
		Play.Run("tap Objectives");
		Assert.False(GM.showOjectives.activeSelf);
		Assert.True(Time.timeScale == 1 && pc.CanControll && pc.PCamera.CanControll);
	}

	[Fact]
	public void WatchingTheAdRefillsHealthOnceAndBackReturns()
	{
		TPSA_PlayerController pc = Play.Level(0);
		// At 40 health, watching the ad refills to 100 and unfreezes time, while Back leaves
		// health untouched.
		pc.Health = 40;
		Play.Run("tap Buy");
		Assert.True(Play.Shown("BuyHealthCanvas") && Time.timeScale == 0);
		Play.Run("tap WatchAd");
		Assert.True(Play.Shown("HUD"));
		Assert.Equal(100, pc.Health);
		Assert.Equal(1, Time.timeScale);
		pc.Health = 40;
		Play.Run("tap Buy", "tap Back");
		Assert.True(Play.Shown("HUD") && Time.timeScale == 1);
		Assert.Equal(40, pc.Health);
	}

	/// <summary>
	/// Zeroes every DamageManager's hp at once, so all the level's enemies die together.
	/// </summary>
	static void KillEnemies()
	{
		foreach (DamageManager e in Object.FindObjectsOfType<DamageManager>())
			e.hp = 0;
	}

	[Fact]
	public void WinningUnlocksTheNextLevelAndShowsTheWonPanel()
	{
		Play.Level(0);
		KillEnemies();
		// The counter reads 0 of 2 within 0.1 seconds, the win lands by about 3 seconds and saves
		// one completed level, and the won panel waits a further 1.5 seconds.
		Game.Wait(0.1f);
		Assert.Equal(" 0 / 2", GM.remainingEnemyText.text);
		Game.Wait(3);
		Assert.True(GM.isGameWon && GM.obj2Done.enabled);
		Assert.Equal(1, PlayerPrefManager.GetCompletedLevels());
		Assert.False(Play.Shown("GameWonCanvas"));
		Game.Wait(1.5f);
		Assert.True(Play.Shown("GameWonCanvas"));
		Game.Wait(0.3f);
		Assert.Equal(1, GoogleAdsManager.Instance.interstitialsShown);
		// Back on the menu, level button 1 is open and button 2 is still locked.
		Play.Run("tap Home", "wait 2.1", "tap Play");
		Assert.True(Object.FindObjectOfType<LevelManager>().levelButton[1].interactable);
		Assert.False(Object.FindObjectOfType<LevelManager>().levelButton[2].interactable);
	}

	[Fact]
	public void ReplayingAnOlderLevelUnlocksNothing()
	{
		Play.Level(0);
		// With three completed levels saved, winning level 0 leaves the count at 3.
		PlayerPrefManager.SetCompletedLevels(3);
		KillEnemies();
		Game.Wait(3.2f);
		Assert.True(GM.isGameWon);
		Assert.Equal(3, PlayerPrefManager.GetCompletedLevels());
	}

	[Fact]
	public void DyingShowsTheGameOverPanel()
	{
		TPSA_PlayerController pc = Play.Level(0);
		pc.Health = 0;
		// The death message shows on the next frame, and the game-over panel only after about 1.6
		// seconds.
		Game.Frame();
		Assert.Equal("You Are Dead", GM.msg.text);
		Game.Wait(1.6f);
		Assert.True(Play.Shown("GameOverCanvas"));
	}
}
