/*
 * When enabled on an object named "UI", shows the music-off and sound-off overlays under
 * MainMenuCanvas/BG if the stored value is 0 and hides them otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleController : MonoBehaviour {

	void OnEnable()
	{
		if (this.name == "UI") 
		{
			if(PlayerPrefManager.GetMusicValue() == 0)
			{
				print ("z");
				transform.Find ("MainMenuCanvas/BG/MusicOnButton/MusicOFFButton").gameObject.SetActive (true);
			}
			else
			{
				transform.Find ("MainMenuCanvas/BG/MusicOnButton/MusicOFFButton").gameObject.SetActive (false);
			}
			if (PlayerPrefManager.GetSoundValue () == 0) {
				transform.Find ("MainMenuCanvas/BG/SoundOnButton/SoundOFFButton").gameObject.SetActive (true);
			}
			else 
			{
				transform.Find ("MainMenuCanvas/BG/SoundOnButton/SoundOFFButton").gameObject.SetActive (false);

			}
		}
	}
}
