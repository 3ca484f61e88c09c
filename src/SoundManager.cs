/*
 * Keeps one SoundManager alive across scenes and plays its effect clips through PlayOneShot on its
 * AudioSource. Awake claims the static slot for the first instance and marks it DontDestroyOnLoad;
 * any later copy is destroyed. Both the effect source and the BGMusic source take their volume
 * from the stored sound and music values, so 0 mutes and 1 plays at full volume. Instance falls
 * back to FindObjectOfType if it is read before any Awake has run.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager SoundManager_instance;	

	public AudioClip buttonClickSFX;
	public AudioClip gamewonSFX;
	public AudioClip gameOverSFX;
	public AudioClip gorillaFire1AttackSFX;
	public AudioClip gorillaFire2AttackSFX;
	public AudioClip dinoAttackSFX;
	public AudioClip lionAttackSFX;

	//not Visible to unity editor
	[HideInInspector]
	public AudioSource _audio;
	[HideInInspector]
	public AudioSource _bgMusic;

	public static SoundManager Instance
	{
		get 
		{
			if(SoundManager_instance == null)
				{
				SoundManager_instance = FindObjectOfType<SoundManager>();
				DontDestroyOnLoad (SoundManager_instance.gameObject);

			}
				return SoundManager_instance;

		}
	}
	void Awake()
	{
		if (SoundManager_instance == null) 
		{
			SoundManager_instance = this;
			DontDestroyOnLoad (this.gameObject);
		} 
		else 
		{
		//If object already present then destroy new
			if (this != SoundManager_instance)
				Destroy (this.gameObject);
		}

		_audio = GetComponent<AudioSource> ();
		_bgMusic = GameObject.Find ("BGMusic").GetComponent<AudioSource>();
		// PlayerPrefs.GetInt gives 0 for a missing key, so this branch runs once per install and
		// stores the defaults before the volumes are read.
		if (PlayerPrefs.GetInt ("Launched") == 0) {
			PlayerPrefs.SetInt ("Launched", 1);
			PlayerPrefManager.SetMusicValue (1);
			PlayerPrefManager.SetSoundValue (1);
			PlayerPrefManager.SetVibrationValue (1);
			PlayerPrefs.Save ();
		}
		_audio.volume = PlayerPrefManager.GetSoundValue ();
		_bgMusic.volume = PlayerPrefManager.GetMusicValue ();
	}

	//Used when press on buttons
	public void ButtonClickSound ()
	{
		PlaySound (buttonClickSFX);
	}
	public void GameWonSound()
	{
		PlaySound (gamewonSFX);
	}
	public void GameOverSound()
	{
		PlaySound (gameOverSFX);
	}
	public void GorillaFire1AttackSound()
	{
		PlaySound (gorillaFire1AttackSFX);
	}
	public void GorillaFire2AttackSound()
	{
		PlaySound (gorillaFire2AttackSFX);
	}
	public void DinoAttackSound()
	{
		PlaySound (dinoAttackSFX);
	}
	public void LionAttackSound()
	{
		PlaySound (lionAttackSFX);
	}
	void PlaySound(AudioClip clip)
	{
		_audio.PlayOneShot (clip);
	}
}
