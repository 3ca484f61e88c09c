/// <summary>
/// How a weapon fires; Grenade gets Trajectory and RocketLauncher Physics.
/// </summary>
public class TPSA_FireType
{
	public enum Type
	{
		Raycast, Physics, Trajectory
	}
}
