using UnityEngine;

/// <summary>
/// While active, puts the hand on Target after the animation has posed it.
/// </summary>
public class TPSA_IKArmSolver : MonoBehaviour
{
	public bool IsActive;
	public Transform Target;
	public Transform Hand;

	void LateUpdate()
	{
		if (!IsActive || Target == null || Hand == null)
			return;
		Hand.position = Target.position;
		Hand.rotation = Target.rotation;
	}
}
