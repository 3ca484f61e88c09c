/// <summary>
/// Each name is also the animator bool that plays that vault.
/// </summary>
public class TPSA_Jump
{
	public enum Type
	{
		JumpOver, StepUp, JumpWall
	}
}
