/// <summary>
/// Weapon kinds the configs and pickups choose among; knives count as Melee.
/// </summary>
public class TPSA_BulletType
{
	public enum Type
	{
		Melee, Pistol, Rifle, Shotgun, Sniper, Smg, MachineGun, Grenade, RocketLauncher
	}
}
