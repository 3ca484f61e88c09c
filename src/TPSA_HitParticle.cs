/*
 * Holds the last awakened instance statically and looks up a hit tag's particle by index, giving
 * null for unlisted tags.
 */
using UnityEngine;

public class TPSA_HitParticle : MonoBehaviour
{
	public static TPSA_HitParticle Instance;
	// Tags[i] hit shows Particles[i].
	public string[] Tags;
	public GameObject[] Particles;

	void Awake()
	{
		Instance = this;
	}

	public GameObject SelectHitParticle(string tag)
	{
		for (int i = 0; i < Tags.Length; i++)
		{
			if (Tags[i] == tag)
				return Particles[i];
		}
		return null;
	}
}
