/// <summary>
/// Each name, after "Pick", is the animator bool that plays the pickup at that height.
/// </summary>
public class TPSA_PickPosition
{
	public enum Position
	{
		Down, Middle, Up
	}
}
