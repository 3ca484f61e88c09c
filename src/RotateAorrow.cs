using UnityEngine;

/// <summary>
/// Bobs the object up and down in a 60-frame cycle, 0.025 units per frame.
/// </summary>
public class RotateAorrow : MonoBehaviour {
	int count;
	void Update ()
	{
		Vector3 position = transform.position;
		// The rise lasts 30 frames and the fall 30, so the object comes back to where it started.
		if (count < 30) {
			position.y += 0.025f;
			count += 1;
		} else if (count >= 30) {
			position.y -= 0.025f;
			count += 1;
		} 
		if (count == 60) {
			count = 0;
		}

		transform.position = position;
	}
}
