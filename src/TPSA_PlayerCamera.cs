using UnityEngine;

/// <summary>
/// Follows the player's LookAt pivot from behind, over the right shoulder so the centre ray passes
/// beside the player; closer while aiming, lower while crouched. Touch swipes turn it and change
/// AimY.
/// </summary>
public class TPSA_PlayerCamera : MonoBehaviour
{
	public bool CanControll = true;
	public float AimY;
	public Transform MCamera;
	public Camera CameraObject;
	public Transform LookAt;
	public Transform AimTarget;
	public bool IsAimed;
	public bool IsCrouched;
	public float Distance = 3.0f;
	public float AimDistance = 1.5f;
	public float ShoulderOffset = 0.7f;
	public float CrouchDrop = 0.7f;
	public float MinAimY = -20.0f;
	public float MaxAimY = 20.0f;
	public float AimTargetDistance = 20.0f;
	private float yaw;

	void Start()
	{
		// Starts facing the way the player faces.
		Vector3 forward = LookAt.root.forward;
		yaw = Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
	}

	void LateUpdate()
	{
		if (CanControll)
		{
			yaw += touchRotation.xRot;
			AimY = Mathf.Clamp(AimY + touchRotation.yRot, MinAimY, MaxAimY);
		}
		Quaternion rotation = Quaternion.Euler(-AimY, yaw, 0);
		Vector3 pivot = LookAt.position;
		if (IsCrouched)
			pivot.y -= CrouchDrop;
		MCamera.rotation = rotation;
		MCamera.position = pivot - rotation * Vector3.forward * (IsAimed ? AimDistance : Distance) + rotation * Vector3.right * ShoulderOffset;
		AimTarget.position = MCamera.position + MCamera.forward * AimTargetDistance;
	}
}
