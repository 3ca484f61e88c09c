/*
 * Plain serializable data with no behaviour of its own: one weapon's ammo counts, firing settings,
 * sounds, effect prefabs with their spawn points, and the model with its hand placement, all kept
 * in public fields for other code to read and set.
 */
using UnityEngine;

[System.Serializable]
public class TPSA_WeaponConfig
{
	public int WeaponId;
	public bool HasWeapon;
	public bool IsSelected;
	public TPSA_BulletType.Type BulletType;
	public TPSA_FireType.Type FireType;
	public bool UseScope;
	public int BulletsLeft;
	public int MaxBullets;
	public int BulletBoxCount;
	public int BulletPerShot = 1;
	public float ShootTimeout = 0.2f;
	public float ShootRange = 100.0f;
	public float Accuracy;
	public float Damage;
	public float Power;
	public AudioClip ShootSound;
	public AudioClip ReloadSound;
	public AudioClip NoBulletsSound;
	public GameObject MuzzleFlash;
	public Transform MuzzleFlashPosition;
	public GameObject Capsule;
	public Transform CapsulePosition;
	public float CapsuleForce;
	public GameObject PhysicsFireObject;
	public Transform PhysicsFireObjectPosition;
	// The weapon's model, its object, and where the left hand holds it.
	public Transform Weapon;
	public GameObject WeaponGM;
	public Transform LeftHandIK;
	/// <summary>
	/// Starts as the identity rotation, which rotates nothing until it is set.
	/// </summary>
	public Quaternion RightHandRotationAdjust = Quaternion.identity;
	public Texture Crosshair;
	public Texture Scope;
}
