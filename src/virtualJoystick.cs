using UnityEngine;

/// <summary>
/// The on-screen move stick in the left quarter of the screen. Each axis is the drag from where
/// the touch began, in half-radii, held to ±2.
/// </summary>
public class virtualJoystick : MonoBehaviour {
	public static float horizontal;
	public static float vertical;
	public float radius = 100f;
	private Vector2 start;
	private int fingerId = -1;

	void Update () {
		foreach (Touch t in Input.touches)
		{
			// The first touch that begins in the stick's area is tracked until it ends.
			if (fingerId == -1 && t.phase == TouchPhase.Began && t.position.x < Screen.width * 0.25f)
			{
				fingerId = t.fingerId;
				start = t.position;
			}
			else if (fingerId == t.fingerId)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					fingerId = -1;
					horizontal = 0;
					vertical = 0;
				}
				else
				{
					horizontal = Mathf.Clamp((t.position.x - start.x) / (radius / 2), -2f, 2f);
					vertical = Mathf.Clamp((t.position.y - start.y) / (radius / 2), -2f, 2f);
				}
			}
		}
	}
}
