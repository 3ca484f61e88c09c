using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EnemyAI : MonoBehaviour {

	Animation _animation;

	//Reference to all the animations of the enemy
	//Reference to another script which controls the enemies movement

	[HideInInspector]
	public bool enemyInRange; 

	EnemyMovement enemyMovement;

	public float sightDist = 20.0f; //distance within which for the enemy at which starts following the target.
	private float fieldOfViewDegrees = 100.0f; //angle within which the enemy can see the target.
	public float heightMultiplier;

	public float dontComeCloser; //Distance at which enemy stays if he comes too close to the player

	bool isSound;

	//Reference to the player
	public GameObject player;
	public Collider playerCol;
	public Camera myCam;
	private Plane[] planes;


	TPSA_PlayerController PC;


	/// <summary>
	/// Static and shared by all enemies. Every Awake resets it to false.
	/// </summary>
	public static bool playerSighted = false;


	private bool runOneTime;
	SphereCollider sphere;

	float timer;

	public float damageDone;

	AudioSource fireSfx;

	public Image bleedEffect;
	AudioClip firingSfx;

	void Awake()
	{

		_animation = GetComponent<Animation> ();
		player = GameObject.FindGameObjectWithTag ("Player");
		enemyMovement = GetComponent<EnemyMovement> ();

		PC=player.GetComponent<TPSA_PlayerController>();
		sphere = GetComponent<SphereCollider> ();

		playerCol = player.GetComponent<Collider> ();

		// Overwrites the inspector value. Within 30 units the enemy stops chasing and shoots
		// instead.
		dontComeCloser = 30.0f;
		// The first hit lands 2 seconds after the enemy enters range, and then every 2 seconds.
		timer = 2.0f;
		playerSighted = false;
		runOneTime = true;
		bleedEffect.enabled = false;
	}

    /// <summary>
    /// Damage and sound happen at once. Nothing follows the 2-second wait, so the timer in Shoot
    /// sets the pace.
    /// </summary>
    IEnumerator decreaseHp ()
    {

            PC.Health-= damageDone;
		SoundManager.Instance.GorillaFire1AttackSound ();

        yield return new WaitForSeconds(2);
    }

	void Shoot()
	{
		
		transform.LookAt (player.transform);
		_animation.Stop ("Run");
		_animation.Play ("Fire_squat");

		timer -= Time.deltaTime;

		if (timer <= 0)
		{
			StartCoroutine (decreaseHp ());
			timer = 2.0f;
		}

	}

    void FixedUpdate () 
	{
    }


    void Update()
    {
		// Once the player's health reaches zero, every enemy goes back to patrolling.
		if(PC.Health>0)
		{
			float distance = Vector3.Distance(transform.position, player.transform.position);

			// Distance is checked before isDead, so a dead enemy in range falls to the last
			// branch, which hides the bleed overlay.
			if (distance > dontComeCloser)
			{
				// The player has left this enemy's range, so the overlay it showed goes off once.
				if (enemyInRange)
				{
					enemyInRange = false;
					bleedEffect.enabled = false;
				}

				if (!GetComponent<DamageManager>().isDead)
				{
					if (DetectPlayer.followPlayer)
					{
						transform.LookAt(player.transform);

						RaycastHit hit;
						// The ray starts 2 units above the pivot. If the first collider hit is not
						// tagged Player, the view is blocked and the enemy idles.
						if (Physics.Raycast(transform.position + Vector3.up * 2, transform.forward, out hit))
						{
							if (hit.collider.tag == "Player")
							{
								_animation.Stop ("Walking");
								_animation.CrossFade ("Run",3.0f);
								enemyMovement.moveSpeed = 3;
								transform.position = Vector3.MoveTowards(transform.position,player.transform.position, enemyMovement.moveSpeed * Time.deltaTime);
							}
							else
							{
								enemyMovement.StandIdle ();

							}
						}
					}

					else if (playerSighted)
					{

						_animation.Stop ("Walking");
						_animation.CrossFade ("Run",3.0f);
						enemyMovement.moveSpeed = 3;

				
						transform.LookAt(player.transform);
						transform.position = Vector3.MoveTowards(transform.position, player.transform.position, enemyMovement.moveSpeed * Time.deltaTime);
					} //chasing the player
					else
					{
						Reset ();
					}
				}
			}
			else if(!GetComponent<DamageManager>().isDead)
			{
				Shoot ();

				// Set every frame while this enemy is in range. Leaving the range or DamageManager
				// on death hides it again.
				bleedEffect.enabled = true;
				enemyInRange = true;
			}
			else
			{
				bleedEffect.enabled = false;

				if (fireSfx != null)
					fireSfx.Stop ();
			}
		}
		else // if player health 0
		{
			Reset ();
		}



    }


    void Setup() {



        if (this.CompareTag("Police")) {
            if (!isSound) {
                isSound = true;
            }

            enemyMovement.moveSpeed = 5;
            _animation.CrossFade("run");
        }

        if (this.CompareTag("Gangster")) {
            enemyMovement.moveSpeed = 5;
            _animation.CrossFade("run");
        }

        if (this.CompareTag("Forces")) {
            enemyMovement.moveSpeed = 5;
            _animation.CrossFade("Run");
        }


    }

    void Reset() {

		// EnemyMovement patrols by itself while nobody follows or has sighted the player, so a
		// second Move here would double the pace.
		if (DetectPlayer.followPlayer || playerSighted)
			enemyMovement.Move();

    }

}
