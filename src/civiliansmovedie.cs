/*
 * Walks a civilian between waypoints picked at random from spawnPoints, playing walk, idle or
 * death clips on the legacy Animation component. Update counts a timer down to choose the next
 * waypoint, moves toward the current one, and calls Die once civHp reaches zero; civHp is never
 * lowered here, so damage comes from other scripts. The static killedCivlian is cleared in Awake
 * and set when Move runs on a dead civilian.
 */
using UnityEngine;

public class civiliansmovedie : MonoBehaviour {

    public float moveSpeed = 3f;
    public float rotationSpeed = 3f;
	public Transform[] spawnPoints;
    public Vector3 lastPosition;
	public float delayTimer = 10f;
    public float civHp = 100f;
    public bool isDead;
    public static bool killedCivlian;

    private Transform myTransform;
    private float timer;
    private int spawnIndex;
    private Animation _anim;
    private bool oneTime;
    public int lastPos;
	// Use this for initialization
	void Awake () {
        oneTime = true;
        // killedCivlian is static, so every civilian's Awake clears the shared flag.
        killedCivlian = false;
        myTransform = transform;
        _anim = GetComponent<Animation>();

    }

    void Start()
    {
        timer = delayTimer;
        isDead = false;
    }
	
	// Update is called once per frame
	void Update () {
        // Every delayTimer seconds (10 by default), the living civilian picks a new waypoint and
        // turns toward it.
        timer -= Time.deltaTime;
        if (timer <= 0 && isDead == false)
        {
             SpawnPoints();
             myTransform.LookAt(spawnPoints[spawnIndex]);
             timer = delayTimer;
        }
      // A null waypoint makes a living civilian stand idle; a dead one falls through to Move,
      // which then only raises killedCivlian.
      if(spawnPoints[spawnIndex] == null && isDead == false)
        {
            StandIdle();
        }
        else
        {
            Move();
        }
        
        // Health is checked after movement, so on the frame it drops to zero the civilian still
        // moves once.
        if (civHp <= 0)
        {
            Die();
        }
    }

    /// <summary>
    /// Re-rolls until the index differs from lastPos, so consecutive waypoints differ; with one
    /// waypoint the loop exits at once and index 0 repeats.
    /// </summary>
    public void SpawnPoints()
    {
        do
        {
            spawnIndex = UnityEngine.Random.Range(0, spawnPoints.Length);
        } while (spawnPoints.Length > 1 && lastPos == spawnIndex);

        lastPos = spawnIndex;
    }

    public void Move()
    {
        if (isDead == false)
        {
            moveSpeed = 1f;
            // oneTime turns the civilian toward its first waypoint once; later turns happen in
            // Update when the timer picks a new waypoint.
            if (oneTime)
            {
                myTransform.LookAt(spawnPoints[spawnIndex]);
                oneTime = false;
            }
            _anim.Play("maleWalk");
            _anim.Stop("maleIdle");
            myTransform.position = Vector3.MoveTowards(myTransform.position, spawnPoints[spawnIndex].position, moveSpeed * Time.deltaTime);
            lastPosition = myTransform.position;
        }
        else {
            killedCivlian = true;
        }
    }

    public void StandIdle() {
        moveSpeed = 0f;
        _anim.Stop("maleWalk");
        _anim.Play("maleIdle");
    }

    public void Die() {
        isDead = true;
        _anim.Stop("maleIdle");
        _anim.Stop("maleWalk");
        _anim.Play("maleDeath03");
    }
}
