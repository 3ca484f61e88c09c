/*
 * Shows a random entry from tips in info, prefixed "Hint :", on Start or on demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneratingRandomtips : MonoBehaviour {

	public string[] tips;
	public Text info;
	void Start () {
		generateRandmTips ();
	
	}
	
	public void generateRandmTips()
	{
		info.text = "Hint :  " + tips[Random.Range(0,tips.Length)];
	}
}
