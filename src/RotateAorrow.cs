using UnityEngine;

/// <summary>
/// Bobs the object up and down in a 60-frame cycle, 0.025 units per frame.
/// </summary>
public class RotateAorrow : MonoBehaviour {
	int count;
	void Update ()
	{
		Vector3 vector3 = new Vector3 (transform.position.x,transform.position.y, transform.position.z);
		// At count 30 the first branch runs, so the rise lasts 31 frames and the fall 29, giving a
		// slight upward drift each cycle.
		if (count <= 30) {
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
