using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour {
/// <summary>
/// Slot 0 is never unlocked here, so the first level must be open in the scene by default.
/// </summary>
public GameObject[] LockedLevelsPanel = new GameObject[9];
	public Button[] levelButton = new Button[9];

	UIManager uiManager;

	//Tracked All the Completed Level Index
	int completedLevelsIndex;

	void Awake()
	{
		uiManager = GameObject.Find ("UIManager").GetComponent<UIManager> ();
	}
	// Use this for initialization
	void Start () {
		//Get the index of completed 
		//Disable the locked levels panel according to completed index
		//And enables the levelbuttons to select according to completed level index

		completedLevelsIndex = PlayerPrefManager.GetCompletedLevels ();
		// Unlocks levels 1 through completedLevelsIndex; the index is used directly, so it must
		// stay at 8 or less or the arrays overflow.
		for (var i = 1; i <= completedLevelsIndex; i++) {
			LockedLevelsPanel[i].SetActive (false);
			levelButton [i].interactable = true;
		}
	}

	public void EnableAllLevels()
	{
		// Marks 8 levels as beaten, which unlocks every slot in the 9-element arrays.
		PlayerPrefManager.SetCompletedLevels (8);
		SceneManager.LoadScene ("MainMenu");
	}
	void OnLevelSelection(int selectedLevelIndex)
	{
		// A locked level is ignored, and the previously saved selection is loaded instead.
		if (selectedLevelIndex <= completedLevelsIndex) {
			PlayerPrefManager.SetSelectedLevels (selectedLevelIndex);
		}
	}

    IEnumerator WaitForSec()
	{
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator ();
		uiManager.DisableAllCanvases ();
		uiManager.loadingCanvas.enabled = true;
		// The loading canvas shows for 0.5 s, then an interstitial runs and the scene loads 4 s
		// later.
		yield return new WaitForSeconds (.5f);
		GoogleAdsManager.Instance.ShowInterstitial ();
		yield return new WaitForSeconds (4);
        SceneManager.LoadScene("Scene_1");
		Handheld.StopActivityIndicator ();
	}

	// When pressed a button to select level then
	public void SelectLevel(int level_Index)
	{
		SoundManager.Instance.ButtonClickSound ();
		OnLevelSelection (level_Index);
		StartCoroutine (WaitForSec ());

	}
}
