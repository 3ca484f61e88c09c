/*
 * Runs one level of the game scene. On Awake it deactivates every entry of Levels, activates the
 * one at the saved selected-level index, and moves the player to the object tagged "playerPos".
 * Each frame Update does the following: it runs a 90-second countdown on level index 4 only,
 * grants or withdraws player and camera control, refreshes the HUD, and then checks win, loss and
 * rewarded-ad state in that order. A win or a loss schedules ShowPanel, which swaps in the
 * matching canvas and starts ShowInterstitialAndFreeze to show an interstitial and set timeScale
 * to zero. Resume, Home and Retry stop that coroutine and restore time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {


	GameObject player;
	GameObject[] enemies;

	public GameObject playerPostion;
	//To Disable and Enable Starting Point
	public Transform currentPositon;

	TPSA_PlayerController PCHP;
	Animation _animation;

	// GUI Elements
	public Text remainingEnemyText;
	public Text currentLevelText;
	public Button buyButton;
	public Text obj1Text, obj2Text, msg;
	/// <summary>
	/// Seconds left on the timed level; it only drops while timeCheck is set, and CheckGameOver
	/// ends the game once it is zero or less.
	/// </summary>
	private float timeleft = 90;
	public Text TimeText;
	public Button shootButton;
	public Button zoomButton;
	public Image scopeImage;
	public Image timeImage;
	public GameObject showOjectives;

	public Image obj1Done, obj2Done;

	/// <summary>
	/// Indexed by the saved selected level; DisableAllLevels touches every slot, so each must hold
	/// an object.
	/// </summary>
	public GameObject[] Levels = new GameObject[10];

	public Canvas buyHealthCanvas;
	public Canvas hudCanvas;
	public Canvas pauseCanvas;
	public Canvas gameOverCanvas;
	public Canvas gameWonCanvas;
	public Canvas loadingCanvas;

	//Check If Game Won Or Game Over
	public bool isGameWon;
	public bool isGameOver;
	bool isPause;

	// This will be hold the data count
	int totalEnemies;
	int totalZebras;
	[HideInInspector]
	public int enemyCount;

	// static variable refer to his class only
	public static GameManager Instance { get; set; }
	bool timeCheck;

	public bool objActive;
	void Awake()
	{
		Instance = this;
		player = GameObject.FindGameObjectWithTag("Player");
		PCHP = player.GetComponent<TPSA_PlayerController> ();
		_animation = player.GetComponent<Animation> ();

		// Only the selected level stays active, and the "playerPos" lookup runs afterwards because
		// FindGameObjectWithTag skips inactive objects, so the spawn point comes from that level.
		DisableAllLevels ();
		SetupLevel ();
		currentPositon = GameObject.FindGameObjectWithTag ("playerPos").transform;
		player.transform.position = currentPositon.position;
		isGameWon = false;
		isGameOver = false;
		isPause = false;


	}
	// Use this for initialization
	void Start ()
	{

		// Find total number of enemies

		enemies = GameObject.FindGameObjectsWithTag ("Enemy");
		// Counted once, after Awake activated the level, so inactive levels' enemies are not
		// included.
		totalEnemies = enemies.Length;

		enemyCount = totalEnemies;
		// Index 4 is shown as level 5 by ShowGUI.
		if (PlayerPrefManager.GetSelectedLevels () == 4) 
		{
			
			timeCheck = true;
			timeImage.enabled = true;
			TimeText.enabled = true;
		}
		else 
		{
			timeCheck = false;
			timeImage.enabled = false;
			TimeText.enabled = false;
		}
		if (UIManager.issoundoff) {
			GameObject.Find ("AudioEnv").GetComponent<AudioSource> ().volume = 0;
		} else 
		{
			GameObject.Find ("AudioEnv").GetComponent<AudioSource> ().volume = 0.1f;

		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (timeCheck) 
		{
			print ("time");
			// The countdown stops once timeleft is not above zero, but it can end slightly below
			// it; the int cast truncates, so 42.7 shows "42/90".
			if (timeleft > 0)
			{
				timeleft -= Time.deltaTime;
			}
			var sec1 = (int)(timeleft);
			TimeText.text = (sec1.ToString() + "/" + "90");
		}


		// Pause The Game 
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Pause ();
		}
		//To allow to move or shoot by enabling or disabling
		if(!objActive && !GameObject.Find("Inventory").GetComponent<TPSA_PlayerInventory>().Visible)
		{
			PCHP.CanControll = true;
			PCHP.PCamera.CanControll = true;
		}
		else if(objActive)
		{
			PCHP.CanControll = false;
			PCHP.PCamera.CanControll = false;
		}
		ShowGUI ();
		CheckGameWon ();
		CheckGameOver ();
		OnWatchAd ();
	} // update
	  
	/// <summary>
	/// Opening requires the inventory to be hidden and freezes time; any other call closes the
	/// panel and sets timeScale back to 1.
	/// </summary>
	public void Objectives()
	{
		if (!objActive && !GameObject.Find("Inventory").GetComponent<TPSA_PlayerInventory>().Visible) {
			showOjectives.SetActive (true);
			objActive = true;
			Time.timeScale = 0;

		}
		else 
		{
			showOjectives.SetActive (false);
			objActive = false;
			Time.timeScale = 1;


		}


		CheckObjectives ();
	}

	// To Check Objectives Of Mission Completed or Not 
	void CheckObjectives()
	{
		obj1Text.text = "Take A Weapon From Gun Shop" ;

		obj2Text.text = "Kill " +totalEnemies.ToString()+" Enemies ";

	}
	// to watch add for refill health
	void OnWatchAd()
	{
		// The buy button follows ad readiness every frame. The watched flag is cleared right after
		// the refill so each video refills health once, and time resumes after the freeze set by
		// Buy.
		if (UnityAdsManager.Instance.isVideoReady)
		{
			buyButton.interactable = true;
		}
		if (!UnityAdsManager.Instance.isVideoReady)
		{
			buyButton.interactable = false;
		}

		if (UnityAdsManager.Instance.isVideoWatched)
		{
			HealthRefill();
			UnityAdsManager.Instance.isVideoWatched = false;
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Swaps all canvases for the loading canvas, waits 2 seconds, then loads the named scene.
	/// </summary>
	IEnumerator WaitForSec(string sceneName)
	{
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();

		DisableAllCanvas ();
		loadingCanvas.enabled = true;

		yield return new WaitForSeconds (2f);
		SceneManager.LoadScene (sceneName);
		Handheld.StopActivityIndicator ();
	}

	void DisableAllCanvas()
	{
		buyHealthCanvas.enabled = false;
		hudCanvas.enabled = false;
		pauseCanvas.enabled = false;
		gameOverCanvas.enabled = false;
		gameWonCanvas.enabled = false;
		loadingCanvas.enabled = false;
	}

	void ShowGUI()
	{
		remainingEnemyText.text = " " + enemyCount + " / " + totalEnemies;
		// The saved index is zero-based, so index 0 shows "1 / 8".
		currentLevelText.text = " " +(PlayerPrefManager.GetSelectedLevels() + 1).ToString() + " / " + "8";

	}
	void DisableAllLevels()
	{
		for (var i = 0; i < Levels.Length; i++)
		{
			Levels[i].SetActive(false);
		}
	}
	void SetupLevel()
	{
		Levels[PlayerPrefManager.GetSelectedLevels()].SetActive(true);
	}
	// To Check User Completed Mission
	void CheckGameWon()
	{
		if (isGameWon == false) 
		{
			 
			// While any active object tagged Enemy remains, no win is declared and the second
			// objective mark stays hidden.
			if (GameObject.FindGameObjectWithTag("Enemy")) 
			{
				obj2Done.enabled = false;
				return;
			}
			// Progress advances only when the highest unlocked level is won: selected 5 with
			// completed 5 gives 6, while replaying selected 2 leaves 5 unchanged.
			if (PlayerPrefManager.GetSelectedLevels () == PlayerPrefManager.GetCompletedLevels ()) 
			{
				PlayerPrefManager.SetCompletedLevels (PlayerPrefManager.GetCompletedLevels () + 1);
			}
			obj2Done.enabled = true;
			// The flag stops later frames from scheduling ShowPanel again.
			isGameWon = true;
			Invoke ("ShowPanel", 1.5f);

		}
	}

	// to check game over or not
	void CheckGameOver()
	{
		if (isGameOver == false) {
			if (timeleft <= 0) {
				msg.text = "You Could Not Kill Enemies in Time";
				isGameOver = true;
				Invoke ("ShowPanel", 1.5f);
			} else {
				isGameOver = false;
			}
			// The civilian message is written last, so it replaces "You Are Dead" when both hold.
			if (PCHP.Health <= 0 || civiliansmovedie.killedCivlian == true) 
			{
				isGameOver = true;
				Invoke ("ShowPanel", 1.5f);
				if (PCHP.Health <= 0)
				{
					msg.text = "You Are Dead";
				}
				if(civiliansmovedie.killedCivlian)
				{
					msg.text = "You Killed An Innocent Civilian";
				}

			}
				
		}
	}


	/// <summary>
	/// If both flags are set, both branches run and the won canvas ends up shown.
	/// </summary>
	void ShowPanel()
	{
		if (isGameOver == true) 
		{
			StartCoroutine (ShowInterstitialAndFreeze ());
			DisableAllCanvas (); 
			gameOverCanvas.enabled = true;
			isPause = true;
		}

		if (isGameWon == true) 
		{
			StartCoroutine (ShowInterstitialAndFreeze ());
			DisableAllCanvas (); 
			gameWonCanvas.enabled = true;
			isPause = true;
		}
	}

	void HealthRefill()
	{
		PCHP.Health = 100;
	}
	/// <summary>
	/// The 0.3-second delay runs on scaled time, so the interstitial and freeze happen only if time
	/// is still running.
	/// </summary>
	IEnumerator ShowInterstitialAndFreeze()
	{
		yield return new WaitForSeconds (.3f);
		GoogleAdsManager.Instance.ShowInterstitial ();
		Time.timeScale = 0;
	}
	public void Pause()
	{
		StartCoroutine (ShowInterstitialAndFreeze ());
		DisableAllCanvas (); 
		pauseCanvas.enabled = true;
		isPause = true;
	}
	public void Resume()
	{
		SoundManager.Instance.ButtonClickSound ();
		DisableAllCanvas (); 
		showOjectives.SetActive (false);
		hudCanvas.enabled = true;
		isPause = false;
		// A freeze still pending from Pause is dropped.
		StopAllCoroutines ();
		Time.timeScale = 1f;
	}
	public void Home()
	{
		SoundManager.Instance.ButtonClickSound ();
		// A pending freeze is dropped and time is restored before WaitForSeconds, which would
		// otherwise never finish while timeScale is zero.
		StopAllCoroutines ();
		Time.timeScale = 1f;
		StartCoroutine (WaitForSec ("MainMenu"));
	}
	/// <summary>
	/// The saved selected level is not changed, so the same level index is set up again.
	/// </summary>
	public void Retry()
	{
		
		StopAllCoroutines ();
		Time.timeScale = 1f;
		StartCoroutine (WaitForSec ("Scene_1"));
	}
	// if play want to buy at additional cost
	public void Buy()
	{
		// Time stays frozen while the buy canvas is shown; Back or a watched video restores it.
		Time.timeScale = 0f;
		DisableAllCanvas (); 
		buyHealthCanvas.enabled = true;
	}
	/// <summary>
	/// Health is not refilled here; OnWatchAd does it once the ad manager flags the video as
	/// watched.
	/// </summary>
	public void WatchAd()
	{
		UnityAdsManager.Instance.ShowUnityRewardedVideoAd ();
		DisableAllCanvas (); 
		hudCanvas.enabled = true;
	}
	public void Back()
	{
		SoundManager.Instance.ButtonClickSound ();		
		Time.timeScale = 1f;
		DisableAllCanvas ();
		hudCanvas.enabled = true;
	}
}
