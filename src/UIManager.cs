/*
 * Drives a menu screen built from four canvases, one visible at a time: each navigation method
 * first hides every canvas through DisableAllCanvases and then enables its target. Awake opens on
 * the main menu, and Update sends Escape to the exit panel and rewrites the cash label every frame
 * from PlayerPrefManager. Most button handlers play the click sound through SoundManager.Instance
 * before acting. The music, sound and vibration toggles read the current setting from a marker
 * object's active state, flip it and save the result through PlayerPrefManager.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIManager : MonoBehaviour {
    /// <summary>
    /// Canvases.
    /// </summary>
    public Canvas mainMenuCanvas;
    public Canvas exitMenuCanvas;
    public Canvas levelSelectionMenuCanvas;
    public Canvas loadingCanvas;
    public Button watchAdButton;
    public Text cashText;
    public static bool issoundoff;
    private bool isQuit;
    public GameObject watchAdImage;

    private void Awake()
    {
        DisableAllCanvases();
        mainMenuCanvas.enabled = true;
        isQuit = false;

    }


    // Update is called once per frame
    void Update () {


        // isQuit keeps Escape from reopening the exit panel until No clears it.
        if (Input.GetKeyDown(KeyCode.Escape) && !isQuit) {
            SoundManager.Instance.ButtonClickSound();
            Exit();
        }
        ShowCash();
    }

    /// <summary>
    /// Disables all the canvases.
    /// </summary>
    public void DisableAllCanvases()
    {
        mainMenuCanvas.enabled = false;
        exitMenuCanvas.enabled = false;
        levelSelectionMenuCanvas.enabled = false;
        loadingCanvas.enabled = false;
    }

    /// <summary>
    /// Shows the exit panel
    /// </summary>
    private void Exit() {

        // The exit panel opens only from the main menu, so Escape on the level selection or
        // loading canvas does nothing.
        if (mainMenuCanvas.enabled)
        {
            DisableAllCanvases();
            exitMenuCanvas.enabled = true;
            isQuit = true;
        }
    }

    public void Play() {
        SoundManager.Instance.ButtonClickSound();
        DisableAllCanvases();
        levelSelectionMenuCanvas.enabled = true;
    }

    /// <summary>
    /// Applycation Quit
    /// </summary>
    public void Yes() {
        SoundManager.Instance.ButtonClickSound();
        Application.Quit();
    }

    public void No() {
        SoundManager.Instance.ButtonClickSound();
        isQuit = false;
        DisableAllCanvases();
        mainMenuCanvas.enabled = true;
    }

    public void Cancel()
    {
        SoundManager.Instance.ButtonClickSound();
        // Returns to level selection through Play and hides the ad prompt that AddCash shows.
        Play();
        watchAdImage.SetActive(false);
    }

    public void AddCash() {
        SoundManager.Instance.ButtonClickSound();
        watchAdImage.SetActive(true);
    }

    public void watchAd() {
                SoundManager.Instance.ButtonClickSound();
               UnityAdsManager.Instance.ShowUnityRewardedVideoAd();
        // The menu switches to level selection straight after the rewarded video is requested.
        DisableAllCanvases();
        levelSelectionMenuCanvas.enabled = true;

    }
    private void ShowCash() {
        // Concatenating with string.Empty turns the cash value into text.
        cashText.text = string.Empty + PlayerPrefManager.GetCash();
    }

    public void More() {
        SoundManager.Instance.ButtonClickSound();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void Share() {
        SoundManager.Instance.ButtonClickSound();
        SocialNetworks.ShareURL("Gangster Crime Commando", "https://play.google.com/store/apps/details?id=com.example.crimegame");
    }

    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.crimegame");
    }

    /// <summary>
    /// An active marker means music is off; the volume is set to 0 or 1, so the saved integer is 0
    /// for off and 1 for on.
    /// </summary>
    public void MusicOff(GameObject Off) {
        if (!Off.activeSelf)
        {
            SoundManager.Instance.ButtonClickSound();
            SoundManager.Instance._bgMusic.volume = 0f;
            Off.SetActive(true);
        }
        else {
            SoundManager.Instance._bgMusic.volume = 1f;
            Off.SetActive(false);
        }
        PlayerPrefManager.SetMusicValue((int)SoundManager.Instance._bgMusic.volume);
    }

    public void SoundOff(GameObject Off) {
        if (!Off.activeSelf)
        {
            SoundManager.Instance.ButtonClickSound();
            SoundManager.Instance._audio.volume = 0f;
            // issoundoff is static, so other scripts can read the sound setting without a
            // reference to this manager.
            issoundoff = true;
            Off.SetActive(true);
        }
        else {
            SoundManager.Instance._audio.volume = 1f;
            issoundoff = false;
            Off.SetActive(false);
        }
        PlayerPrefManager.SetSoundValue((int)SoundManager.Instance._audio.volume);
    }

    public void VibrationOff(GameObject Off) {
        if (!Off.activeSelf)
        {
            Off.SetActive(true);
        }
        else {
            Off.SetActive(false);
        }
        // Saved inverted from the marker: an active marker (vibration off) stores 0, an inactive
        // one stores 1.
        PlayerPrefManager.SetVibrationValue(Off.activeSelf ? 0 : 1);
    }
}
