/*
 * Patrols an enemy or car between the transforms in spawnPoints, choosing a new random target
 * every delayTimer seconds and moving toward it while neither DetectPlayer.followPlayer nor
 * EnemyAI.playerSighted is set. EnemyAI also calls Move while chasing and StandIdle to halt.
 */
using UnityEngine;

public class EnemyMovement : MonoBehaviour {

	//The speed at which the enemy will move
	public float moveSpeed = 3.0f;
	//The rotational speed at which the enemy will rotated
	public float rotationSpeed=3.0f;

    private Transform myTransform;



		public Transform[] spawnPoints;
		private float timer;
		private int spawnIndex;
		public float delayTimer=10.0f;
		public Vector3 lastPosition;
		public int lastPos;


	Animation _anim;
	bool oneTime;
    void Awake() {
		oneTime=true;
        myTransform = transform;
		_anim = GetComponent<Animation> ();
    }

	void Start()
	{
		timer = delayTimer;
	}

	void Update()
	{
		// spawnIndex starts at 0, so spawnPoints[0] is the target until the first countdown ends,
		// e.g. after 10 s with the default delayTimer.
		timer -= Time.deltaTime;
		if (timer <= 0)
		{
		
			SpawnPoints ();
			myTransform.LookAt (spawnPoints [spawnIndex]);
			timer = delayTimer;
		}


      	
		if(DetectPlayer.followPlayer==false && EnemyAI.playerSighted==false )
		if (spawnPoints [spawnIndex] != null)
			Move();

		if (spawnPoints [spawnIndex] == null && EnemyAI.playerSighted==false) {
			StandIdle();
		}
    }

	public void SpawnPoints()
	{
	do
		{
			// The integer overload excludes the upper bound, giving 0 to Length-1; redrawing
			// avoids repeating lastPos, and with one point the loop stops at once.
			spawnIndex = Random.Range (0, spawnPoints.Length);
		}while(lastPos==spawnIndex && spawnPoints.Length > 1);

		lastPos = spawnIndex;

	}

	public void Move()
	{
		// Cars keep their own moveSpeed and play no clips while carHp is zero or more.
		if (gameObject.tag == "car" && TPSA_WeaponController.carHp >= 0) {
			if (oneTime) {
				myTransform.LookAt (spawnPoints [spawnIndex]);
				oneTime = false;
			}
			myTransform.position = Vector3.MoveTowards (myTransform.position, spawnPoints [spawnIndex].position, moveSpeed * Time.deltaTime);

			

		} else {
			if (!GetComponent<DamageManager> ().isDead) {
						// Non-car enemies always patrol at a walking pace of 1.
						moveSpeed = 1;

						// oneTime turns the enemy toward its first target once; later turns come
						// from Update when it picks a new target.
						if (oneTime) {
								myTransform.LookAt (spawnPoints [spawnIndex]);

								oneTime = false;
						}

						_anim.Stop ("Fire_squat");
						_anim.Stop ("Run");
						_anim.Play ("Walking");

						myTransform.position = Vector3.MoveTowards (myTransform.position, spawnPoints [spawnIndex].position, moveSpeed * Time.deltaTime);

						lastPosition = myTransform.position;
				}
		}
	}

	public void StandIdle()
	{
		// Zeroing moveSpeed also stops EnemyAI's chase until it sets the speed again.
		moveSpeed = 0;
		if(gameObject.tag!="car")
		{
			_anim.Stop ("Fire_squat");
			_anim.Stop ("Run");
			_anim.Stop ("Walking");
			_anim.Play ("IDLE");
		}
	}


}
