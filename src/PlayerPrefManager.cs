/*
 * Wraps PlayerPrefs under fixed keys for score, cash, high score, per-mission earnings, rotation
 * speeds, audio and vibration settings, level progress and guns. Every getter returns zero when
 * its key is absent, so a fresh install reads as no progress, no cash and zeroed settings. Setters
 * write through PlayerPrefs without calling Save.
 */
using UnityEngine;

public static class PlayerPrefManager
{
	// Total Kills Count at a level
	public static int GetScore()
	{
		if (PlayerPrefs.HasKey ("Score")) {
			return PlayerPrefs.GetInt ("Score");
		}
		return 0;
	}

	// Total Cash player has in his account 

	public static void SetCash(int cash)
	{
		PlayerPrefs.SetInt("Cash", cash);
	}

	public static int GetCash()
	{
		if (PlayerPrefs.HasKey ("Cash")) {
			return PlayerPrefs.GetInt ("Cash");
		}
		return 0;
	}
	//Total Kills Count In a Level


	public static void SetScore (int score)
	{
		PlayerPrefs.SetInt("Score", score);
	}
	// Total High Score Amount ever achieved by player 

	public static int GetHighscore()
	{
		if (PlayerPrefs.HasKey ("HighScore")) {
			return PlayerPrefs.GetInt ("HighScore");
		}
		return 0;
	}
	public static int GetCurrentMissionScore(int index)
	{
		// Each mission has its own key made of "CashEarned" and the index, so index 3 reads
		// "CashEarned3".
		if (PlayerPrefs.HasKey ("CashEarned" + index)) {
			return PlayerPrefs.GetInt ("CashEarned" + index);
		}
		return 0;
	}
	public static void SetCurrentMissionScore (int cashearned,int index)
	{
		PlayerPrefs.SetInt("CashEarned"+index, cashearned);
	}
	//highest cash player has ever achieved in a level
	public static void SetHighscore (int highScore)
	{
		PlayerPrefs.SetInt("HighScore", highScore);

	}
	//rotation value refers to the speed at the which the player can rotate using the touch pad or the button pressed
	public static float Getrotationvalue()
	{
		if (PlayerPrefs.HasKey ("rotationvalue")) {
			return PlayerPrefs.GetFloat ("rotationvalue");
		}
		return 0;
	}
	/// <summary>
	/// The int parameter is stored as a float, so only whole values can be saved, though the getter
	/// returns float.
	/// </summary>
	public static void Setrotationvalue(int rotation)
	{
		PlayerPrefs.SetFloat("rotationvalue", rotation);
	}

	//scope rotation value refers to the rotation of weapon when scoped 
	public static float Getscoperotationvalue()
	{
		if (PlayerPrefs.HasKey ("scoperotationvalue")) {
			return PlayerPrefs.GetFloat ("scoperotationvalue");
		}
		return 0;
	}
	/// <summary>
	/// Like Setrotationvalue, an int is stored under a float key.
	/// </summary>
	public static void Setscoperotationvalue(int scoperotation)
	{
		PlayerPrefs.SetFloat("scoperotationvalue", scoperotation);
	}


	// Sound 

	public static float GetSoundValue()
	{
		// Stored as an int but returned as a float, so SoundManager can use 0 or 1 directly as a
		// volume.
		if (PlayerPrefs.HasKey ("Sound")) {
			return PlayerPrefs.GetInt ("Sound");
		}
		return 0;
	}

	public static void SetSoundValue (int soundValue)
	{
		PlayerPrefs.SetInt("Sound", soundValue);
	}
	// Music

	public static int GetMusicValue()
	{
		if (PlayerPrefs.HasKey ("Music")) {
			return PlayerPrefs.GetInt ("Music");
		}
		return 0;
	}

	public static void SetMusicValue (int musicValue)
	{
		PlayerPrefs.SetInt("Music", musicValue);
	}

	public static int GetVibrationValue()
	{
		if(PlayerPrefs.HasKey("Vibration"))
		{
			return PlayerPrefs.GetInt("Vibration");
		}
		return 0;
	}
	//to get the val;ue for the Firing weapon independently
	public static int GetPlaneSFX()
	{
		if(PlayerPrefs.HasKey("planesoundsfx"))
		{
			return PlayerPrefs.GetInt("planesoundsfx");
		}
		return 0;
	}

	public static int GetM24SFX()
	{
		if(PlayerPrefs.HasKey("m24sfx"))
		{
			return PlayerPrefs.GetInt("m24sfx");
		}
		return 0;
	}

	public static int GetStormSFX()
	{
		if(PlayerPrefs.HasKey("stormsfx"))
		{
			return PlayerPrefs.GetInt("stormsfx");
		}
		return 0;
	}

	public static void SetplanesoundsfxValue (int planesoundsfxValue)
	{
		PlayerPrefs.SetInt("planesoundsfx", planesoundsfxValue);
	}

	public static void Setm24Value (int m24sfxValue)
	{
		PlayerPrefs.SetInt("m24sfx", m24sfxValue);
	}

	public static void SetstormValue (int stormsfxValue)
	{
		PlayerPrefs.SetInt("stormsfx", stormsfxValue);
	}

	public static void SetVibrationValue(int vibrationValue)
	{
		PlayerPrefs.SetInt("Vibration", vibrationValue);
	}
	/// <summary>
	/// GameManager raises this by one when the highest unlocked level is won, and LevelManager
	/// unlocks buttons 1 up to this value.
	/// </summary>
	public static int GetCompletedLevels()
	{
		if(PlayerPrefs.HasKey("CompletedLevels"))
		{
			return PlayerPrefs.GetInt("CompletedLevels");
		}
		return 0;
	}

	public static void SetCompletedLevels(int completedLevelsIndex)
	{
		PlayerPrefs.SetInt("CompletedLevels", completedLevelsIndex);
	}

	/// <summary>
	/// Zero-based index into GameManager.Levels; GameManager also treats index 4 as the timed
	/// level.
	/// </summary>
	public static int GetSelectedLevels()
	{
		if(PlayerPrefs.HasKey("SelectedLevels"))
		{
			return PlayerPrefs.GetInt("SelectedLevels");
		}
		return 0;
	}

	public static void SetSelectedLevels(int selectedLevelsIndex)
	{
		PlayerPrefs.SetInt("SelectedLevels", selectedLevelsIndex);
	}

	// Gun Shop

	public static int GetSelectedGun()
	{
		if(PlayerPrefs.HasKey("SelectedGun"))
		{
			return PlayerPrefs.GetInt("SelectedGun");
		}
		return 0;
	}
	public static void SetSelectedGun(int selectedGun)
	{
		PlayerPrefs.SetInt("SelectedGun", selectedGun);
	}
	public static int GetPurchasedGun(int index)
	{
		if(PlayerPrefs.HasKey("PurchasedGun" + index))
		{
			return PlayerPrefs.GetInt("PurchasedGun"+index);
		}
		return 0;
	}

	/// <summary>
	/// Always stores 1, so GetPurchasedGun reads 1 for a bought gun and 0 otherwise.
	/// </summary>
	public static void SetPurchasedGun(int index)
	{
		PlayerPrefs.SetInt("PurchasedGun"+index, 1);
	}
}
