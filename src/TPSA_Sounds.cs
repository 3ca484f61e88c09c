/*
 * A singleton that picks clips: a random FxAudios entry, or the HitAudios entry at the index of
 * the first HitTags entry equal to the given tag, else DefaultHitAudio.
 */
using UnityEngine;

public class TPSA_Sounds : MonoBehaviour
{
	public static TPSA_Sounds Instance;
	public AudioClip[] FxAudios;
	// HitTags[i] hit plays HitAudios[i]; other tags play DefaultHitAudio.
	public string[] HitTags;
	public AudioClip[] HitAudios;
	public AudioClip DefaultHitAudio;

	void Awake()
	{
		Instance = this;
	}

	public AudioClip SelectRandomFxAudio()
	{
		return FxAudios[Random.Range(0, FxAudios.Length)];
	}

	public AudioClip SelectHitAudio(string tag)
	{
		for (int i = 0; i < HitTags.Length; i++)
		{
			if (HitTags[i] == tag)
				return HitAudios[i];
		}
		return DefaultHitAudio;
	}
}
