using UnityEngine;
using UnityEngine.UI;

public class DamageManager : MonoBehaviour {
	public float hp = 100.0f; //hp of the enemy
	//the points received when the enemy is hit in the body part
	public int Score = 10;
	//the points received when the enemy is hit in the head
	public int headScore= 20;
	public float damage = 20.0f; //the damage that a character (e.g. player or enemy) receives when hit.

	//the animation that plays when the enemy finally dies
	public string Deadman = "DyingA";

	GameObject enemyfiringSFX;
	AudioSource enemyfiringsound;


	public GameObject[] deadbody;

	public AudioClip hitsound;

	public static int deadenemies = 0;
	private float distancedamage;

	public Transform Root;
	public Text Counter;

	GameObject playerHealth;
	public bool isDead;

	Animation _anim;
	public bool runOneTime;

	void Start () 
	{
		hitsound = GetComponent<AudioSource> ().clip;
		enemyfiringSFX = GameObject.Find ("Covers");//for firing sounds
		isDead = false;
		_anim = GetComponent<Animation> ();
		runOneTime = true;
	}

	void Update () 
	{
		Die ();
	}

	void Die ()
	{
		if (hp <= 0) {
			// Die runs every frame until the object is removed. This flag makes enemyCount drop
			// only once, not once per frame during the 3-second delay.
			if (runOneTime) {
				GameObject.Find ("GameManager").GetComponent<GameManager> ().enemyCount -= 1;
				runOneTime = false;
			}

			isDead = true;

		
			GetComponent<EnemyAI> ().bleedEffect.enabled = false;

			_anim.Stop ("Walking");
			_anim.Stop ("Run");
			_anim.Play ("Daying_on_belt");

          // EnemyMovement.Move checks isDead before walking, so once speed is zeroed here the body
          // stays still.
          GetComponent<EnemyMovement>().moveSpeed=0;
			Destroy (this.gameObject, 3.0f);
		}
	 

	}
}
