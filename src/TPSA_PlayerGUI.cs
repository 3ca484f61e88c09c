/*
 * A singleton whose OnGUI draws one pickup notice near the bottom centre of the screen:
 * ShowPickupObject stores an icon, a name and an expiry time, and each later pickup replaces the
 * last one and restarts the timer.
 */
using UnityEngine;

public class TPSA_PlayerGUI : MonoBehaviour
{
	public static TPSA_PlayerGUI Instance;
	public float PickupMessageTime = 3.0f;
	private Texture pickupTexture;
	private string pickupName;
	private float hideTime;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Shows the picked item's icon and name for PickupMessageTime seconds.
	/// </summary>
	public void ShowPickupObject(Texture texture, string name)
	{
		pickupTexture = texture;
		pickupName = name;
		hideTime = Time.time + PickupMessageTime;
	}

	void OnGUI()
	{
		if (pickupName == null || Time.time > hideTime)
			return;
		if (pickupTexture != null)
			GUI.DrawTexture(new Rect(Screen.width / 2 - 32, Screen.height - 140, 64, 64), pickupTexture);
		GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height - 70, 200, 30), pickupName);
	}
}
