/*
 * Cycles the promotion button through gameIcons every three seconds, picking a random icon other
 * than the current one when more than one exists; pressing it opens the gameLinks entry at the
 * same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class IACP : MonoBehaviour {
	public Button btnIAP;

	public Sprite[] gameIcons;
	public string[] gameLinks;

	int gameIndex;//current icon
	int tempIndex;//temp icon

	// Use this for initialization
	void Start () {
		InvokeRepeating ("UpdateInAppPromtion", 0, 3f);//Call every 3 sec
	}

	public void InAppPromotion()
	{
		Application.OpenURL(string.Empty + gameLinks [gameIndex]);
	}

	void UpdateInAppPromtion()
	{
		if (gameIcons.Length == 0)
			return;

		do {
			tempIndex = Random.Range (0, gameIcons.Length);
		} while (tempIndex == gameIndex && gameIcons.Length > 1);


		gameIndex = tempIndex;
		btnIAP.image.overrideSprite = gameIcons [gameIndex];
	}


}
