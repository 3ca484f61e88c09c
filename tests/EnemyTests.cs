/*
 * xUnit checks of the level-0 actors: patrolling enemies, the shared player detector, enemies that
 * shoot, enemies that die, a civilian and a car. Each test loads a level through Play.Level, finds
 * actors by name, advances simulated time with wait commands, then reads animation clips, speeds,
 * positions and waypoint indexes. The detection flag lives in the static DetectPlayer.followPlayer
 * and the civilian kill flag in a static field, so the asserts read them straight off the type.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnemyTests
{
	/// <summary>
	/// Gives the name of the clip the actor's Animation is playing, through Game.Clip, so the
	/// asserts compare plain names.
	/// </summary>
	static string Clip(Component c) { return Game.Clip(c.GetComponent<Animation>()); }

	// A missing waypoint leaves the walker standing still in its idle clip.
	static void StandsIdleWithout(Transform waypoint, Component walker, string idleClip)
	{
		Object.Destroy(waypoint.gameObject);
		// The short wait lets the walker react to the missing waypoint before its position is
		// sampled; the following second must then leave it in place.
		Play.Run("wait 0.1");
		Vector3 idle = walker.transform.position;
		Play.Run("wait 1");
		Assert.Equal(idleClip, Clip(walker));
		Assert.Equal(idle, walker.transform.position);
	}

	[Fact]
	public void EnemyPatrolsToAnotherWaypointEveryTenSeconds()
	{
		Play.Level(0);
		EnemyMovement enemy = Play.Find<EnemyMovement>("Enemy1");
		Play.Run("wait 1");
		Assert.Equal("Walking", Clip(enemy));
		Assert.Equal(1, enemy.moveSpeed);
		// After one second of walking at moveSpeed 1 it should be at z 54, checked to one decimal
		// place.
		Assert.Equal(54, enemy.transform.position.z, 1);
		// Another 9.1 seconds passes the ten-second mark, by which the enemy has drawn waypoint
		// index 1 and turned to face +z.
		Play.Run("wait 9.1");
		Assert.Equal(1, enemy.lastPos);
		Assert.True(Vector3.Dot(enemy.transform.forward, Vector3.forward) > 0.99f);
		// Ten seconds later the next draw lands on index 0, since with two waypoints a draw never
		// repeats the last index.
		Play.Run("wait 10");
		Assert.Equal(0, enemy.lastPos);
		StandsIdleWithout(enemy.spawnPoints[0], enemy, "IDLE");
	}

	[Fact]
	public void WaypointDrawNeverRepeatsWithTwoOrMoreAndKeepsASingleOne()
	{
		Play.Level(0);
		EnemyMovement enemy = Play.Find<EnemyMovement>("Enemy1");
		// Three waypoints, one of them the enemy's own transform, leave each draw a different
		// index to choose.
		enemy.spawnPoints = new[] { enemy.spawnPoints[0], enemy.spawnPoints[1], enemy.transform };
		// Fifty draws in a row must each change lastPos.
		for (int i = 0; i < 50; i++)
		{
			int last = enemy.lastPos;
			enemy.SpawnPoints();
			Assert.NotEqual(last, enemy.lastPos);
		}
		// With a single waypoint there is nothing else to pick, so the draw keeps index 0.
		enemy.spawnPoints = new[] { enemy.transform };
		enemy.SpawnPoints();
		Assert.Equal(0, enemy.lastPos);
	}

	[Fact]
	public void EnemiesThatSeeThePlayerInTheDetectorRunAtHimAndPatrolWhenHeLeaves()
	{
		TPSA_PlayerController pc = Play.Level(0);
		EnemyMovement enemy1 = Play.Find<EnemyMovement>("Enemy1"), enemy2 = Play.Find<EnemyMovement>("Enemy2");
		// A wall in front of Enemy2 blocks its eye ray.
		GameObject.Find("JumpWall").transform.position = enemy2.transform.position + new Vector3(0, 0, -2);
		// Putting the player at z 16 places him inside the detector, which sets the shared
		// followPlayer flag.
		pc.transform.position = new Vector3(0, 0, 16);
		Play.Run("wait 1");
		Assert.True(DetectPlayer.followPlayer);
		Assert.Equal("Run", Clip(enemy1));
		Assert.Equal(3, enemy1.moveSpeed);
		Vector3 toPlayer = (pc.transform.position - enemy1.transform.position).normalized;
		Assert.True(Vector3.Dot(enemy1.transform.forward, toPlayer) > 0.99f);
		// Enemy2's view is blocked by the wall, so it stays idle at speed 0 even though the shared
		// flag is set.
		Assert.Equal("IDLE", Clip(enemy2));
		Assert.Equal(0, enemy2.moveSpeed);
		float before = enemy1.transform.position.z;
		Play.Run("wait 1");
		// At run speed 3, one second moves Enemy1 three units toward the player at lower z,
		// checked to whole units.
		Assert.Equal(before - 3, enemy1.transform.position.z, 0);
		// Putting the player back at the origin takes him out of the detector, and half a second
		// later enemies walk again at speed 1.
		pc.transform.position = Vector3.zero;
		Play.Run("wait 0.5");
		Assert.False(DetectPlayer.followPlayer);
		Assert.Equal("Walking", Clip(enemy1));
		Assert.Equal(1, enemy1.moveSpeed);
	}

	[Fact]
	public void EnemyInRangeShootsEveryTwoSecondsUntilThePlayerIsDead()
	{
		TPSA_PlayerController pc = Play.Level(0);
		EnemyAI enemy = Play.Find<EnemyAI>("Enemy1");
		// Enemy2's damage is zeroed so only Enemy1's shots lower the player's health.
		Play.Find<EnemyAI>("Enemy2").damageDone = 0;
		SoundManager sound = SoundManager.Instance;
		// Twenty units from Enemy1 along -z is inside its shooting range.
		pc.transform.position = enemy.transform.position + new Vector3(0, 0, -20);
		Play.Run("wait 0.1");
		Vector3 stand = enemy.transform.position;
		Assert.Equal("Fire_squat", Clip(enemy));
		Assert.True(enemy.bleedEffect.enabled);
		Assert.True(Vector3.Dot(enemy.transform.forward, Vector3.back) > 0.99f);
		// At 1.95 seconds no hit has landed, and by 2.05 the first shot has taken 10 health, so
		// hits come on a two-second cycle.
		Play.Run("wait 1.85");
		Assert.Equal(100, pc.Health);
		Play.Run("wait 0.1");
		Assert.Equal(90, pc.Health);
		Assert.Equal(2, sound._audio.played.Count(c => c == sound.gorillaFire1AttackSFX));
		Play.Run("wait 2");
		Assert.Equal(80, pc.Health);
		// The shooting enemy never leaves its spot.
		Assert.Equal(stand, enemy.transform.position);
		// Out of range the overlay goes off; back in range it comes back.
		pc.transform.position = stand + new Vector3(0, 0, -45);
		Play.Run("wait 0.1");
		Assert.False(enemy.bleedEffect.enabled);
		pc.transform.position = stand + new Vector3(0, 0, -20);
		Play.Run("wait 0.1");
		Assert.True(enemy.bleedEffect.enabled);
		// Once the player is dead the enemy stops firing and walks again.
		pc.Health = 0;
		Play.Run("wait 0.5");
		Assert.Equal("Walking", Clip(enemy));
	}

	[Fact]
	public void DeadEnemyCountsOnceStopsAndIsRemovedAfterThreeSeconds()
	{
		TPSA_PlayerController pc = Play.Level(0);
		DamageManager enemy = Play.Find<DamageManager>("Enemy1");
		// Enemy2 is switched off so only one death can be counted.
		GameObject.Find("Enemy2").SetActive(false);
		pc.transform.position = enemy.transform.position + new Vector3(0, 0, -20);
		Play.Run("wait 0.1");
		enemy.hp = 0;
		Play.Run("wait 1");
		// enemyCount reads 1 after the kill and still 1 after removal, so the death is counted
		// once.
		Assert.Equal(1, GameManager.Instance.enemyCount);
		Assert.Equal("Daying_on_belt", Clip(enemy));
		Assert.Equal(0, enemy.GetComponent<EnemyMovement>().moveSpeed);
		Assert.False(enemy.GetComponent<EnemyAI>().bleedEffect.enabled);
		// By 3.1 seconds after the kill the object has been removed.
		Play.Run("wait 2.1");
		Assert.Null(GameObject.Find("Enemy1"));
		Assert.Equal(1, GameManager.Instance.enemyCount);
	}

	[Fact]
	public void CivilianWalksItsWaypointsAndDiesMarkedKilledTheNextFrame()
	{
		Play.Level(0);
		civiliansmovedie civilian = Play.Find<civiliansmovedie>("Civilian");
		Play.Run("wait 1");
		Assert.Equal("maleWalk", Clip(civilian));
		// After one second of walking it stands near z 19.
		Assert.Equal(19, civilian.transform.position.z, 0);
		Play.Run("wait 9.1");
		Assert.Equal(1, civilian.lastPos);
		StandsIdleWithout(civilian.spawnPoints[1], civilian, "maleIdle");
		// The death clip starts on the first frame with civHp at 0, but the static killedCivlian
		// flag is only raised on the frame after.
		civilian.civHp = 0;
		Game.Frame();
		Assert.Equal("maleDeath03", Clip(civilian));
		Assert.False(civiliansmovedie.killedCivlian);
		Game.Frame();
		Assert.True(civiliansmovedie.killedCivlian);
	}

	[Fact]
	public void CarDrivesBetweenItsWaypointsWithoutAnimation()
	{
		Play.Level(0);
		EnemyMovement car = Play.Find<EnemyMovement>("Car");
		// The car carries no Animation component, yet it still drives.
		Assert.Null(car.GetComponent<Animation>());
		Play.Run("wait 2");
		// Two seconds in it is near z 24; after 8.1 more seconds it faces +z.
		Assert.Equal(24, car.transform.position.z, 0);
		Play.Run("wait 8.1");
		Assert.True(Vector3.Dot(car.transform.forward, Vector3.forward) > 0.99f);
	}
}
