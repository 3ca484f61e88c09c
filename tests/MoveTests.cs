/*
 * xUnit checks of the third-person player's moves in level 0: taking and leaving cover, aiming
 * from cover, vaulting obstacles, rolling, sliding, pushing the crate and falling. Tests steer
 * with goto, key, stick, tap and wait commands, then read the controller's flags, Animator
 * parameters and state tags, collider height and camera pivot. Several tests first turn an
 * obstacle to identity rotation so the player meets it from its back facing -z, which fixes the
 * facing they expect.
 */
using UnityEngine;
using Xunit;

public class MoveTests
{
	/// <summary>
	/// True when the Animator's current state on the given layer carries the tag; layer 0 by
	/// default.
	/// </summary>
	static bool In(TPSA_PlayerController pc, string tag, int layer = 0) { return pc.PAnimator.GetCurrentAnimatorStateInfo(layer).IsTag(tag); }

	[Fact]
	public void CoverTurnsToTheLowWallCrouchedAndSReleasesIt()
	{
		TPSA_PlayerController pc = Play.Level(0);
		// Turned round, so the player takes cover at its back, facing -z.
		GameObject.Find("CoverWall").transform.rotation = Quaternion.identity;
		Play.Run("goto CoverWall");
		// The player faces 0.3 off the wall's axis, and entering cover must snap him to face
		// exactly -z.
		pc.transform.forward = new Vector3(0.3f, 0, -1);
		Play.Run("key X");
		Assert.True(pc.IsInCover && pc.IsCrouched);
		Assert.True(Vector3.Dot(pc.transform.forward, Vector3.back) > 0.999f);
		Assert.True(In(pc, "StartCover"));
		Play.Run("wait 1.5");
		Assert.True(In(pc, "Cover"));
		// CoverSide stays 0 while he is away from the wall's edges.
		Assert.Equal(0, pc.PAnimator.GetInteger("CoverSide"));
		// S leaves cover, clearing both the flag and the InCover parameter.
		Play.Run("key S");
		Assert.False(pc.IsInCover || pc.PAnimator.GetBool("InCover"));
	}

	[Fact]
	public void CoverEdgeLocksItsSideAndSpaceEvadesThatWay()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Run("goto CoverWall", "key X", "wait 1.5");
		// Moving 1.5 units along +x reaches the wall's edge and sets CoverSide to 1; evading with
		// the stick to that side gives EvadeSide 1 and leaves cover.
		pc.transform.position += new Vector3(1.5f, 0, 0);
		Play.Run("wait 0.1");
		Assert.Equal(1, pc.PAnimator.GetInteger("CoverSide"));
		Play.Run("stick 1 0", "key Space");
		Assert.False(pc.IsInCover);
		Assert.Equal(1, pc.PAnimator.GetInteger("EvadeSide"));
	}

	[Fact]
	public void AimingInCoverStandsUpAndReturnsToTheSavedSpot()
	{
		TPSA_PlayerController pc = Play.Level(0);
		// Play.Pick takes a weapon at the GunShop before any aiming.
		Play.Pick("GunShop");
		GameObject.Find("CoverWall").transform.rotation = Quaternion.identity;
		Play.Run("goto CoverWall", "key X", "wait 1.5");
		// The cover spot is saved so the return from aiming can be checked against it.
		Vector3 spot = pc.transform.position;
		Play.Run("tap Aim", "wait 0.5");
		Assert.True(pc.IsAimedInCover && pc.IsAimed && !pc.IsCrouched);
		// Shifting him while aimed does not matter: ending the aim puts him back at the saved
		// spot, crouched and facing -z.
		pc.transform.position += new Vector3(0.5f, 0, 0.3f);
		Play.Run("tap Aim", "wait 0.5");
		Assert.False(pc.IsAimedInCover);
		Assert.True(pc.IsCrouched && pc.IsInCover);
		Assert.Equal(spot, pc.transform.position);
		Assert.True(Vector3.Dot(pc.transform.forward, Vector3.back) > 0.999f);
	}

	/// <summary>
	/// Each row names an obstacle and the height the early lift must stay under.
	/// </summary>
	[Theory]
	[InlineData("JumpOver", 0.8f)]
	[InlineData("StepUp", 0.2f)]
	[InlineData("JumpWall", 3.85f)]
	public void VaultLiftsTowardItsHeightEarlyAndShrinksTheColliderUntilSixtyPercent(string obstacle, float height)
	{
		TPSA_PlayerController pc = Play.Level(0);
		// Turned round, so the player vaults it from its back, facing -z.
		GameObject.Find(obstacle).transform.rotation = Quaternion.identity;
		Play.Run("goto " + obstacle, "key E");
		Assert.True(pc.PAnimator.GetBool(obstacle));
		Assert.True(Vector3.Dot(pc.transform.forward, Vector3.back) > 0.999f);
		// By 0.05 seconds the trigger bool is cleared, the Jump state runs and the collider has
		// shrunk to 0.15.
		Play.Run("wait 0.05");
		Assert.True(In(pc, "Jump") && !pc.PAnimator.GetBool(obstacle));
		Assert.Equal(0.15f, pc.PCollider.height);
		// The early lift is above the ground but no higher than the obstacle, and 0.1 seconds
		// later he is higher still.
		float lifted = pc.transform.position.y;
		Assert.InRange(lifted, 0.001f, height);
		Play.Run("wait 0.1");
		float top = pc.transform.position.y;
		Assert.True(top > lifted);
		// By 0.65 seconds the collider is back to 2.2 and the height no longer changes.
		Play.Run("wait 0.5");
		Assert.Equal(2.2f, pc.PCollider.height);
		Assert.Equal(top, pc.transform.position.y);
	}

	[Fact]
	public void VaultNeedsTheMatchingObstacle()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Run("goto CoverWall", "key E");
		Assert.False(In(pc, "Jump"));
		// Made taller, neither JumpOver nor JumpWall sets its vault bool when E is pressed.
		GameObject.Find("JumpOver").transform.localScale = new Vector3(2, 2.5f, 0.4f);
		GameObject.Find("JumpWall").transform.localScale = new Vector3(2, 4, 0.5f);
		foreach (string obstacle in new[] { "JumpOver", "JumpWall" })
		{
			Play.Run("goto " + obstacle, "key E");
			Assert.False(pc.PAnimator.GetBool(obstacle));
		}
	}

	[Fact]
	public void RollGoesToTheStickSideButNeverBackwards()
	{
		// Each stick direction is paired with its RollSide: still 0, right 1, left -1,
		// forward-right 2, forward-left -2.
		int[] sides = { 0, 1, -1, 2, -2 };
		string[] sticks = { "stick 0 0", "stick 1 0", "stick -1 0", "stick 1 1", "stick -1 1" };
		for (int i = 0; i < sides.Length; i++)
		{
			// Each roll gets a fresh level, so no earlier roll is still running.
			TPSA_PlayerController pc = Play.Level(0);
			Play.Run(sticks[i], "key Space");
			Assert.True(pc.PAnimator.GetBool("Roll") || In(pc, "Roll"));
			Assert.Equal(sides[i], pc.PAnimator.GetInteger("RollSide"));
		}
		TPSA_PlayerController back = Play.Level(0);
		// Holding straight back gives no roll at all.
		Play.Run("stick 0 -1", "key Space", "wait 0.1");
		Assert.False(In(back, "Roll"));
	}

	[Fact]
	public void FastRunSlidesUnderAndRestoresTheColliderOnce()
	{
		TPSA_PlayerController pc = Play.Level(0);
		// The camera pivot height is kept to compare during and after the slide.
		float pivot = pc.PCamera.LookAt.position.y;
		Play.Run("tap Run", "stick 0 2", "wait 5");
		// Five seconds of running with the stick at 2 must build speed to at least 1.3 before the
		// slide.
		Assert.True(pc.CurrentSpeed >= 1.3f);
		Play.Run("key Space", "wait 0.2");
		Assert.True(In(pc, "Slide"));
		Assert.Equal(0.15f, pc.PCollider.height);
		// Sliding shrinks the collider to 0.15 and drops the pivot by 2.5 units; 1.5 seconds later
		// both are back.
		Assert.Equal(pivot - 2.5f, pc.PCamera.LookAt.position.y, 3);
		Play.Run("wait 1.5");
		Assert.Equal(2.2f, pc.PCollider.height);
		Assert.Equal(pivot, pc.PCamera.LookAt.position.y, 3);
	}

	[Fact]
	public void WalkingIntoTheCratePushesItUntilTheStickIsReleased()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Transform crate = GameObject.Find("Crate").transform;
		float start = crate.position.z;
		Play.Run("goto Crate", "stick 0 2", "wait 0.5");
		// Walking into the crate starts pushing, facing against the crate's forward, with IK
		// holding the hands on its two handles.
		Assert.True(pc.IsPushing && pc.PAnimator.GetBool("Push"));
		Assert.Equal(-crate.forward, pc.transform.forward);
		Play.Run("wait 2");
		Assert.True(pc.IsPushing);
		Assert.Equal(crate.Find("LeftHandle").position, pc.PAnimator.GetIKPosition(AvatarIKGoal.LeftHand));
		Assert.Equal(crate.Find("RightHandle").position, pc.PAnimator.GetIKPosition(AvatarIKGoal.RightHand));
		float pushed = crate.position.z;
		// Two more seconds push it 1 to 2.5 units; after release it drifts at most 0.5 more and
		// comes to rest.
		Assert.InRange(pushed - start, 1, 2.5f);
		Play.Run("stick 0 0", "wait 2");
		Assert.False(pc.IsPushing);
		Assert.InRange(crate.position.z - pushed, 0, 0.5f);
		Assert.Equal(0, crate.GetComponent<Rigidbody>().velocity.magnitude, 2);
	}

	[Fact]
	public void OffTheGroundFallsAndLandsOnce()
	{
		TPSA_PlayerController pc = Play.Level(0);
		Play.Run("goto Water", "wait 0.1");
		// Over the water the Fall bool and state are on; back on the GunShop ground Land is set
		// and Fall is cleared.
		Assert.True(pc.PAnimator.GetBool("Fall") && In(pc, "Fall"));
		Play.Run("goto GunShop", "wait 0.1");
		Assert.True(pc.PAnimator.GetBool("Land"));
		Assert.False(pc.PAnimator.GetBool("Fall"));
		Play.Run("wait 1.3");
		// Land fires once: by the time the Land state runs the bool is already false, and 1.5
		// seconds later the state has ended too.
		Assert.True(In(pc, "Land"));
		Assert.False(pc.PAnimator.GetBool("Land"));
		Play.Run("wait 1.5");
		Assert.False(pc.PAnimator.GetBool("Land") || In(pc, "Land"));
	}
}
