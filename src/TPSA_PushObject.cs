using UnityEngine;

/// <summary>
/// An object the player pushes: where the hands go, and the body that follows the player.
/// </summary>
public class TPSA_PushObject : MonoBehaviour
{
	public Transform LeftHandPosition;
	public Transform RightHandPosition;
	public Rigidbody ParentRigidbody;
}
