/*
 * Raises a static flag while an object tagged Player stays inside this trigger and lowers it on
 * exit; EnemyAI and EnemyMovement read it to choose chasing over patrolling.
 */
using UnityEngine;

public class DetectPlayer : MonoBehaviour {

	
	/// <summary>
	/// Static, so every instance shares one value, and any trigger's exit clears it.
	/// </summary>
	public static bool followPlayer = false;

	GameObject player;
	TPSA_PlayerController pc;

	private void Start() {
        followPlayer = false;
        player =  GameObject.FindGameObjectWithTag("Player");
        pc =   player.GetComponent<TPSA_PlayerController>();

    }

	void Update () {

    }


    void OnTriggerStay(Collider col) {

        if (col.gameObject.tag == "Player") {
            followPlayer = true;
        }

    }


	private void OnTriggerExit(Collider other) {
			if(other.gameObject.tag == "Player") {
		followPlayer = false;
			}
	}

}
