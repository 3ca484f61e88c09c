using UnityEngine;

/// <summary>
/// A fired projectile: on its first collision it hands its damage to what it hit and is removed.
/// </summary>
public class TPSA_PhysicsFireObject : MonoBehaviour
{
	public TPSA_Damage DamageInformation;
	public Rigidbody SelfRigidBody;

	void OnCollisionEnter(Collision collision)
	{
		collision.collider.SendMessageUpwards("ReceiveDamage", DamageInformation, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
