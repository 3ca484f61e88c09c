using UnityEngine;

public static class TPSA_Utils
{
	/// <summary>
	/// Plays the clip once from a new object at position under parent, removed when the clip ends.
	/// </summary>
	public static void PlaySoundAtPosition(AudioClip clip, Vector3 position, float volume, Transform parent, float pitch)
	{
		if (clip == null)
			return;
		GameObject go = new GameObject("OneShotAudio");
		go.transform.position = position;
		go.transform.parent = parent;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		Object.Destroy(go, clip.length);
	}

	public static void SetParentToObject(GameObject go, Transform parent)
	{
		go.transform.parent = parent;
	}
}
