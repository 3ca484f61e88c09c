/// <summary>
/// Kinds of pickup and inventory stack: weapon, bullet box or bandage.
/// </summary>
public class TPSA_Object
{
	public enum Type
	{
		Weapon, BulletBox, Bandage
	}
}
