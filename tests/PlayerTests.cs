/*
 * Exercises the third-person player in Scene_1 through scripted input. Each test reloads level 0
 * from cleared prefs with Play.Level, drives the game with stick, tap, drag, key, goto and wait
 * commands, and then reads animator parameters, transforms, weapon, inventory and health state.
 * Play.Run fails the test as soon as any command returns non-empty text. Tests share one running
 * game and static fields such as TPSA_WeaponController.carHp, which is why the assembly disables
 * parallel test runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	/// <summary>
	/// Reads the animator's forward-speed parameter, not the transform's velocity.
	/// </summary>
	static float Speed(TPSA_PlayerController pc) { return pc.PAnimator.GetFloat("VerticalSpeed"); }

	/// <summary>
	/// Yaw in degrees measured from +z toward +x, so a vector facing straight ahead along +z gives
	/// 0.
	/// </summary>
	static float Heading(Vector3 v) { return Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg; }

	// One shot: the fire button pressed for a frame and let go.
	static void Shoot() { Play.Run("hold Fire", "release Fire"); }

	[Fact]
	public void StickWalksAtTheEasedSpeedRunFasterAndSitCrouches()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Run("stick 0 2", "wait 1");
		// A full-forward stick is expected to ease to a walking speed of 0.5, with no sideways
		// component.
		Assert.Equal(0.5f, Speed(pc), 2);
		Assert.Equal(0, pc.PAnimator.GetFloat("HorizontalSpeed"));
		// The clips walk 1.5 units a second per unit of speed.
		float z = pc.transform.position.z;
		Play.Run("wait 1");
		// At speed 0.5 and 1.5 units per speed unit, one second moves the player 0.5 × 1.5 = 0.75
		// units along z.
		Assert.Equal(z + 0.75f, pc.transform.position.z, 2);
		Play.Run("tap Run", "wait 1");
		// One second after Run, the speed is still easing up toward 1.5, which it reaches within
		// three more seconds.
		Assert.InRange(Speed(pc), 0.9f, 1.3f);
		Play.Run("wait 3");
		Assert.Equal(1.5f, Speed(pc), 1);
		z = pc.transform.position.z;
		Play.Run("wait 1");
		// At speed 1.5 the expected distance is 1.5 × 1.5 = 2.25 units, and the range allows
		// slightly less.
		Assert.InRange(pc.transform.position.z - z, 2.2f, 2.25f);
		Play.Run("stick 0 0", "wait 1");
		Assert.Equal(0, Speed(pc));
		float standing = Camera.main.transform.position.y;
		Play.Run("tap Sit");
		Assert.True(pc.PAnimator.GetBool("Crouch"));
		Assert.True(Camera.main.transform.position.y < standing);
		// The C key is expected to clear the crouch that the Sit button set.
		Play.Run("key C", "wait 0.1");
		Assert.False(pc.PAnimator.GetBool("Crouch"));
	}

	[Fact]
	public void GaitCapsHoldAimingToHalfAndLeaveRunningAimUncapped()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Pick("GunShop");
		// With the rifle held but not aimed, a back-and-right stick gives the full backward speed
		// of -1 with a sideways speed of 0.5.
		Play.Run("stick 1 -2", "wait 1");
		Assert.Equal(-1, Speed(pc), 2);
		Assert.Equal(0.5f, pc.PAnimator.GetFloat("HorizontalSpeed"), 2);
		Play.Run("tap Aim", "stick 0 2", "wait 1");
		Assert.True(pc.IsAimed);
		// While aiming, a full forward stick is capped at half speed.
		Assert.Equal(0.5f, Speed(pc), 2);
		Play.Run("tap Run", "wait 2");
		// Running while aimed is not capped and reaches 5.
		Assert.Equal(5, Speed(pc), 1);
	}

	[Fact]
	public void SwipeTurnsTheCameraAndTheMovingPlayerFollowsIt()
	{
		TPSA_PlayerController pc = Play.Level(0);
		// The expected values imply a scale of 0.5 degrees of yaw per horizontal unit of drag (60
		// × 0.5 = 30) and 0.015 of AimY per vertical unit (40 × 0.015 = 0.6).
		Play.Run("drag 60 40");
		Assert.Equal(30, Heading(Camera.main.transform.forward), 0);
		Assert.Equal(0.6f, pc.PCamera.AimY, 3);
		// A standing player keeps its own facing, and only turns toward the camera once it moves.
		Assert.Equal(0, Heading(pc.transform.forward), 1);
		Play.Run("stick 0 1", "wait 1");
		Assert.Equal(30, Heading(pc.transform.forward), 0);
		Play.Pick("GunShop");
		Play.Run("tap Aim", "wait 0.2");
		float before = Heading(Camera.main.transform.forward);
		Play.Run("drag 60 0");
		// Aimed, the same 60-unit drag turns the camera only 1.5 degrees, which is 0.025 per unit.
		Assert.Equal(1.5f, Heading(Camera.main.transform.forward) - before, 1);
	}

	/// <summary>
	/// Loads a fresh level on each call, so the walking run and the running run start from the same
	/// state before the same 180-unit drag.
	/// </summary>
	static float TurnWhileMoving(bool run)
	{
		TPSA_PlayerController pc = Play.Level(0);
		if (run)
			Play.Run("tap Run");
		Play.Run("stick 0 2", "wait 4", "drag 180 0");
		return Heading(pc.transform.forward);
	}

	[Fact]
	public void FasterForwardMovementTurnsFaster()
	{
		// The margin of one degree keeps a near-tie from passing.
		Assert.True(TurnWhileMoving(true) > TurnWhileMoving(false) + 1);
	}

	[Fact]
	public void PickingUpAWeaponOwnsAndShowsItPastTheGrab()
	{
		TPSA_PlayerController pc = Play.Level(0);
		TPSA_WeaponController wc = pc.PWController;
		Play.Run("goto GunShop");
		Assert.True(pc.interactImage.enabled);
		Play.Run("tap Action", "wait 0.4");
		// At 0.4 seconds the grab animation is playing, and the weapon is not owned yet.
		Assert.True(pc.PAnimator.GetCurrentAnimatorStateInfo(0).IsTag("PickObject"));
		Assert.False(wc.HasWeaponId(2));
		// By 0.5 seconds the weapon is owned, selected and visible, it is in the inventory, the
		// first objective is marked, and the pickup object is destroyed.
		Play.Run("wait 0.1");
		Assert.Equal(2, wc.CurrentSelectedWeapon.WeaponId);
		Assert.True(wc.Weapons[2].WeaponGM.activeSelf);
		Assert.NotNull(pc.PInventory.GetInventoryItemByType(TPSA_Object.Type.Weapon, 2));
		Assert.True(GameManager.Instance.obj1Done.enabled);
		Assert.Null(GameObject.Find("GunShop"));
	}

	[Fact]
	public void BoxesGoUnderTheirWeaponBandagesAsBandagesAndLeavingHidesThePrompt()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Run("goto Sniper", "goto Crate");
		// Walking past one pickup to another must leave neither the prompt nor the pickup flag
		// set.
		Assert.False(pc.interactImage.enabled || pc.CanPickup);
		Play.Pick("BulletBox", "Bandage");
		// The bullet box is stored under weapon id 2 even though no rifle is owned, and the
		// bandage is stored under id 0.
		Assert.Equal(1, pc.PInventory.GetInventoryItemByType(TPSA_Object.Type.BulletBox, 2).Qtd);
		Assert.Equal(1, pc.PInventory.GetInventoryItemByType(TPSA_Object.Type.Bandage, 0).Qtd);
		Assert.Equal(2, pc.PInventory.Items.Count);
	}

	[Fact]
	public void ShotsHitWhatTheCameraFaces()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Pick("GunShop");
		Play.Run("tap Aim", "wait 0.2");
		Assert.True(pc.IsAimed);
		DamageManager enemy = Play.Find<DamageManager>("Enemy1");
		civiliansmovedie civilian = Play.Find<civiliansmovedie>("Civilian");
		Game.TurnTo(enemy.GetComponent<Collider>().bounds.center);
		// Aiming at a tagged object leaves the player's own tag alone.
		Assert.Equal("Player", pc.tag);
		// Game.TurnTo points the camera at the collider's centre, so the shot travels along the
		// camera's view.
		Shoot();
		Assert.Equal(75, enemy.hp);
		// A dying enemy keeps no other from being hit.
		enemy.hp = 0;
		DamageManager other = Play.Find<DamageManager>("Enemy2");
		Game.TurnTo(other.GetComponent<Collider>().bounds.center);
		Shoot();
		Assert.Equal(75, other.hp);
		Game.TurnTo(civilian.GetComponent<Collider>().bounds.center);
		Shoot();
		Assert.Equal(75, civilian.civHp);
		// Three shots from the 30-round magazine leave 27 rounds.
		Assert.Equal(27, pc.PWController.CurrentSelectedWeapon.BulletsLeft);
		// With no enemy left, shots still hit.
		foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
			Object.Destroy(e);
		// Destroy only takes effect at the end of the frame, so the test waits before firing at
		// the civilian.
		Play.Run("wait 0.2");
		Shoot();
		Assert.Equal(50, civilian.civHp);
	}

	[Fact]
	public void TheCarExplodesOnTheTenthHit()
	{
		Play.Level(0);
		Play.Pick("GunShop");
		Play.Run("tap Aim", "wait 0.2");
		GameObject car = GameObject.Find("Car");
		ParticleSystem explosion = GameObject.FindGameObjectWithTag("Explosion").GetComponent<ParticleSystem>();
		// Each of the ten hits takes 10 from the static car health. The explosion must only be
		// playing once i reaches 10 and carHp reaches 0.
		for (int i = 1; i <= 10; i++)
		{
			Game.TurnTo(car.GetComponent<Collider>().bounds.center);
			Shoot();
			Play.Run("wait 0.15");
			Assert.Equal(100 - 10 * i, TPSA_WeaponController.carHp);
			Assert.Equal(i == 10, explosion.isPlaying);
		}
		Assert.True(explosion.emission.enabled);
		// After the explosion the car's rigidbody is left free to move, and the car is gone within
		// five seconds.
		Assert.Equal(RigidbodyConstraints.None, car.GetComponent<Rigidbody>().constraints);
		Play.Run("wait 5");
		Assert.Null(GameObject.Find("Car"));
	}

	[Fact]
	public void ScopeNarrowsTheViewAndTheCrosshairShrinksThenGrowsPerShot()
	{
		TPSA_PlayerController pc = Play.Level(0);
		TPSA_WeaponController wc = pc.PWController;
		Play.Pick("Sniper");
		// Starting the crosshair at its maximum size makes the shrink toward the minimum during
		// aiming observable.
		wc.crosshairCurretSize = wc.crosshairMaxSize;
		Play.Run("tap Aim", "wait 0.5");
		// The scoped sniper narrows the field of view to 8, and leaving aim restores 60.
		Assert.Equal(8, pc.PCamera.CameraObject.fieldOfView);
		Assert.True(wc.Scope.enabled);
		Assert.Equal(wc.crosshairMinSize, wc.crosshairCurretSize, 1);
		Shoot();
		Assert.True(wc.crosshairCurretSize > wc.crosshairMinSize + 1);
		Play.Run("tap Aim");
		Assert.Equal(60, pc.PCamera.CameraObject.fieldOfView);
		Assert.False(wc.Scope.enabled);
	}

	[Fact]
	public void EmptyMagazineClicksOnceASecondThenReloadsFromABox()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Pick("GunShop");
		pc.PWController.CurrentSelectedWeapon.BulletsLeft = 0;
		// Holding fire for 0.9 seconds on an empty magazine must play exactly one no-bullets
		// click.
		Play.Run("tap Aim", "hold Fire", "wait 0.9");
		Assert.Equal(1, Object.FindObjectsOfType<AudioSource>().Count(a => a.clip == pc.PWController.CurrentSelectedWeapon.NoBulletsSound));
		Play.Run("release Fire", "tap Aim");
		Play.Pick("BulletBox");
		// With a box owned, firing on an empty magazine starts a reload.
		Play.Run("tap Aim", "hold Fire", "release Fire");
		Assert.True(pc.IsReloading);
	}

	[Fact]
	public void AimingBendsTheSpineWithAimYAndPointsTheHandAtTheTarget()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Transform spine = pc.AimController.MiddleSpine, hand = pc.AimController.RightHand;
		float rest = spine.localRotation.z;
		Play.Pick("GunShop");
		Play.Run("drag 0 300", "wait 0.2");
		// A vertical drag while not aiming leaves the spine at rest.
		Assert.Equal(rest, spine.localRotation.z, 4);
		Play.Run("tap Aim", "drag 0 300", "wait 0.2");
		Assert.True(pc.PCamera.AimY > 8.5f);
		Assert.True(spine.localRotation.z > rest);
		Vector3 toTarget = pc.PCamera.AimTarget.position - hand.position;
		// A dot product above 0.999 means the hand points within about 2.6 degrees of the aim
		// target.
		Assert.True(Vector3.Dot(hand.forward, toTarget.normalized) > 0.999f);
	}

	[Fact]
	public void ReloadFillsTheMagazineFromOneBoxWhenItEnds()
	{
		TPSA_PlayerController pc = Play.Level(0);
		// The box is picked up before the rifle, but it still counts toward the rifle's
		// BulletBoxCount.
		Play.Pick("BulletBox", "GunShop");
		TPSA_WeaponConfig rifle = pc.PWController.CurrentSelectedWeapon;
		rifle.BulletsLeft = 10;
		Play.Run("tap Reload", "wait 0.5");
		Assert.True(pc.IsReloading && pc.PAnimator.GetCurrentAnimatorStateInfo(2).IsTag("Reload"));
		// Half a second into the reload the magazine is unchanged. Rounds are only added once the
		// reload ends.
		Assert.Equal(10, rifle.BulletsLeft);
		Play.Run("wait 1");
		Assert.False(pc.IsReloading);
		// The magazine is filled to 30 from a single box, and no box is left.
		Assert.Equal(30, rifle.BulletsLeft);
		Assert.Equal(0, rifle.BulletBoxCount);
	}

	[Fact]
	public void ReloadDoesNothingFullWithoutABoxOrWithAThrownWeapon()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Pick("GunShop");
		// A full magazine does not start a reload.
		Play.Run("key R");
		Assert.False(pc.IsReloading);
		pc.PWController.CurrentSelectedWeapon.BulletsLeft = 10;
		// With 10 rounds left but no box, R does nothing.
		Play.Run("key R");
		Assert.False(pc.IsReloading);
		Play.Pick("Grenade");
		pc.PWController.CurrentSelectedWeapon.BulletsLeft = 1;
		pc.PInventory.AddItem("Box", 8, TPSA_Object.Type.BulletBox, "", 1, null, true);
		// The grenade is now selected, and even with a box added through AddItem, R does nothing.
		Play.Run("key R");
		Assert.False(pc.IsReloading);
	}

	[Fact]
	public void NextAndPrevStepThroughOwnedWeaponsShowingOnlyTheChosenModel()
	{
		TPSA_PlayerController pc = Play.Level(0);
		TPSA_WeaponController wc = pc.PWController;
		Play.Pick("GunShop");
		// With only one weapon owned, the Next and Prev buttons stay hidden.
		Assert.False(pc.next.activeSelf || pc.prev.activeSelf);
		Play.Pick("Sniper");
		Assert.True(pc.next.activeSelf && pc.prev.activeSelf);
		Play.Run("tap Prev");
		Assert.Equal(2, wc.CurrentSelectedWeapon.WeaponId);
		Assert.True(wc.Weapons[2].WeaponGM.activeSelf && !wc.Weapons[4].WeaponGM.activeSelf);
		// Alpha2 picks the second owned weapon, id 4, not weapon id 2.
		Play.Run("key Alpha2");
		Assert.Equal(4, wc.CurrentSelectedWeapon.WeaponId);
		Assert.True(wc.Weapons[4].WeaponGM.activeSelf && !wc.Weapons[2].WeaponGM.activeSelf);
		Play.Run("tap Next");
		// Next on the last owned weapon keeps it selected rather than wrapping to the first.
		Assert.Equal(4, wc.CurrentSelectedWeapon.WeaponId);
	}

	[Fact]
	public void BandageHealsHalfTheMaximumPastItsMiddle()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Pick("Bandage");
		// A second bandage is added so that two heals can be tested.
		pc.PInventory.AddItem("Bandage", 0, TPSA_Object.Type.Bandage, "", 1, null, true);
		pc.Health = 30;
		Play.Run("key G", "wait 0.5");
		// Half a second in, the heal has not been applied yet. By 1.5 seconds health rises from 30
		// to 80, which is half of a maximum of 100.
		Assert.Equal(30, pc.Health);
		Play.Run("wait 1");
		Assert.Equal(80, pc.Health);
		pc.Health = 70;
		Play.Run("wait 0.5", "key G", "wait 1.5");
		// From 70, the heal of 50 is capped at 100, and the last bandage is used up.
		Assert.Equal(100, pc.Health);
		Assert.Equal(0, pc.PInventory.GetInventoryItemByType(TPSA_Object.Type.Bandage, 0).Qtd);
		pc.Health = 50;
		Play.Run("wait 0.5", "key G", "wait 1.5");
		// With no bandages left, G neither heals nor leaves the player in the healing state.
		Assert.Equal(50, pc.Health);
		Assert.False(pc.IsHealing);
	}

	[Fact]
	public void HealingAtFullHealthDoesNothing()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Pick("Bandage");
		Play.Run("key G", "wait 1.5");
		// At full health the bandage is not used up.
		Assert.Equal(1, pc.PInventory.GetInventoryItemByType(TPSA_Object.Type.Bandage, 0).Qtd);
	}

	[Fact]
	public void DamagePlaysTheHitOnceAndDeathLeavesOneRagdollInThePose()
	{
		TPSA_PlayerController pc = Play.Level(0);
		// A hit arriving along Vector3.back is expected to set HitSide to 1.
		TPSA_Damage hit = new TPSA_Damage { Damage = 20, ray = new Ray(Vector3.zero, Vector3.back) };
		pc.ReceiveDamage(hit);
		Game.Frame();
		Assert.Equal(80, pc.Health);
		Assert.Equal(80, pc.hpBar.value);
		Assert.True(pc.PAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Hit"));
		Assert.Equal(1, pc.PAnimator.GetInteger("HitSide"));
		// A second hit while the hit animation is playing is ignored.
		pc.ReceiveDamage(hit);
		Assert.Equal(80, pc.Health);
		Play.Run("wait 1.5");
		// The spine is captured before death so its pose can be compared with the ragdoll's.
		Transform spine = pc.AimController.MiddleSpine;
		pc.ReceiveDamage(new TPSA_Damage { Damage = 100 });
		Play.Run("wait 0.1");
		pc.ReceiveDamage(hit);
		Assert.False(pc.gameObject.activeSelf);
		Transform[] ragdolls = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Ragdoll(Clone)").ToArray();
		// The extra hit after death must not spawn a second ragdoll.
		Assert.Single(ragdolls);
		Transform ragSpine = ragdolls[0].Find("Hips/Spine");
		Assert.Equal(spine.position, ragSpine.position);
		Assert.True(Quaternion.Angle(spine.rotation, ragSpine.rotation) < 0.01f);
	}

	[Fact]
	public void AThrownGrenadeFliesItsPreviewArcAndIsRemovedWhereItLands()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Pick("Grenade");
		Play.Run("goto Bandage", "tap Aim");
		Assert.True(pc.IsHoldingGrenade && !pc.IsAimed);
		// The preview must land within fewer points than the 180 frames the loop below allows the
		// grenade.
		Assert.InRange(pc.PredictionLine.positionCount, 2, 179);
		// The preview starts at the camera pivot, the grenade at the hand: the arcs are parallel.
		// Its point before the one on the ground is the grenade's last step in the air.
		Vector3 shift = pc.PWController.CurrentSelectedWeapon.PhysicsFireObjectPosition.position - pc.PCamera.LookAt.position;
		Vector3 landing = pc.PredictionLine.GetPosition(pc.PredictionLine.positionCount - 2) + shift, last = Vector3.zero;
		Play.Run("hold Fire", "release Fire", "wait 0.1");
		TPSA_PhysicsFireObject grenade = Object.FindObjectOfType<TPSA_PhysicsFireObject>();
		// Throwing one grenade uses one round, leaving 2.
		Assert.Equal(2, pc.PWController.CurrentSelectedWeapon.BulletsLeft);
		// A destroyed Unity object compares as false, so the loop ends on the frame the grenade is
		// removed.
		for (int i = 0; i < 180 && grenade; i++, Game.Frame())
			last = grenade.transform.position;
		Assert.False(grenade);
		Assert.InRange(last.y, 0, 0.5f);
		// With a precision of 0, the horizontal miss from the predicted landing must round to 0,
		// which means it is under 0.5 units.
		Assert.Equal(0, Vector3.Distance(new Vector3(landing.x, 0, landing.z), new Vector3(last.x, 0, last.z)), 0);
	}

	/// <summary>
	/// Records the last TPSA_Damage passed to ReceiveDamage, so the test can read what the rocket
	/// delivered. Nothing in the test calls it directly.
	/// </summary>
	class Target : MonoBehaviour
	{
		public TPSA_Damage received;
		void ReceiveDamage(TPSA_Damage damage) { received = damage; }
	}

	[Fact]
	public void ARocketFliesFromTheMuzzleAndHandsItsDamageToWhatItHits()
	{
		Play.Level(0);
		Play.Pick("RocketLauncher");
		Target crate = GameObject.Find("Crate").AddComponent<Target>();
		Play.Run("tap Aim", "look Crate");
		Shoot();
		TPSA_PhysicsFireObject rocket = Object.FindObjectOfType<TPSA_PhysicsFireObject>();
		// The rocket is a solid, non-kinematic body, so it hits the crate through physics rather
		// than as a trigger.
		Assert.False(rocket.SelfRigidBody.isKinematic || rocket.GetComponent<Collider>().isTrigger);
		Play.Run("wait 0.2");
		Assert.True(rocket);
		// At 0.2 seconds the rocket is still in flight and has dealt no damage. By 0.5 seconds it
		// is gone and has passed its 100 damage to the crate.
		Assert.Null(crate.received);
		Play.Run("wait 0.3");
		Assert.False(rocket);
		Assert.Equal(100, crate.received.Damage);
	}
}
