using UnityEngine;

/// <summary>
/// Bobs the object up and down in a 60-frame cycle, 0.025 units per frame.
/// </summary>
public class RotateAorrow : MonoBehaviour {
	int count;
	void Update ()
	{
		Vector3 vector3 = new Vector3 (transform.position.x,transform.position.y, transform.position.z);
		// The rise lasts 30 frames and the fall 30, so the object comes back to where it started.
		if (count < 30) {
			vector3.y += 0.025f;
			count += 1;
		} else if (count >= 30) {
			vector3.y -= 0.025f;
			count += 1;
		} 
		if (count == 60) {
			count = 0;
		}

		transform.position = new Vector3 (transform.position.x,vector3.y, transform.position.z);
	}
}
