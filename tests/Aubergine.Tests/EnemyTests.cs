/*
 * Each test loads the integrated level, places one enemy near the landed player and steps frames,
 * checking positions, velocities, hit counts, sounds and components. Level and Spawn set up the
 * scene; Flat, City and OffRoad measure distances on the ground plane and from the road waypoints.
 * Setting the player to layer 2, Unity's built-in Ignore Raycast layer, is how these tests keep it
 * out of an enemy's sight.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level's enemies: chase, wander, A* paths, contact, the gun user and a dead enemy's dissolve.</summary>
public class EnemyTests : Play
{
	/// <summary>The landed player, with the goal and the spawn triggers moved out of the way.</summary>
	static GameObject Level()
	{
		Engine.LoadScene("IntegratedLevel");
		// Seventy-five frames give the dropping player time to land before anything is moved.
		Frames(75);
		// Moved far off, so the goal cannot load the win level and the triggers cannot add enemies
		// mid-test.
		GameObject.FindWithTag("Goal").transform.position = new Vector3(-300f, 0f, -300f);
		GameObject.Find("SpawnTriggers").transform.position = new Vector3(1000f, 0f, 0f);
		return GameObject.FindWithTag("Player");
	}

	/// <summary>An enemy as IntegratedSpawnTrigger makes one.</summary>
	static IntegratedEnemyMovement Spawn(Vector3 at)
	{
		GameObject e = (GameObject)Object.Instantiate(Scenes.Enemy(), at, Quaternion.identity);
		// The movement component is added and configured here, with aggroSound assigned before
		// Init runs.
		IntegratedEnemyMovement move = e.AddComponent<IntegratedEnemyMovement>();
		move.aggroSound = Scenes.Clip("Aggro");
		move.Init();
		return move;
	}

	/// <summary>d along x from the player, toward the middle of the walled city.</summary>
	static Vector3 Inward(GameObject p, float d)
	{
		// Example: a player at x 10 with d 8 gives x 18; a player at x 50 gives x 42.
		return p.transform.position + new Vector3(p.transform.position.x < 40f ? d : -d, 0f, 0f);
	}

	static CityGraphManagerScript City()
	{
		return GameObject.FindWithTag("CityManager").GetComponent<CityGraphManagerScript>();
	}

	static Vector3 Flat(Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}

	static float OffRoad(Vector3 at)
	{
		// Horizontal distance to the nearest waypoint; the tests treat under 1.2 as on the road.
		// Min throws if cityGraph is empty.
		return City().cityGraph.Min(w => Flat(w.p - at).magnitude);
	}

	[Fact]
	public void AnEnemyInSightChasesThePlayerAndHitsOnContactOnceACooldown()
	{
		GameObject p = Level();
		int hits = 0;
		p.GetComponent<HealthScript>().TakeDamageEvent += d => hits++;
		IntegratedEnemyMovement e = Spawn(Inward(p, 8f));
		// Up to 100 frames, stopping at the first hit.
		for (int i = 0; i < 100 && hits == 0; i++)
			Frames(1);
		Assert.Equal(1, hits);
		// Under 1.1 apart on the ground means the enemy is touching the player.
		Assert.True(Flat(p.transform.position - e.transform.position).magnitude < 1.1f);
		// No second hit 20 frames later, but one by 28, so the contact cooldown ends between those
		// two counts.
		Frames(20);
		Assert.Equal(1, hits);
		Frames(8);
		Assert.Equal(2, hits);
		// Ten health less two hits would be 8; a second hit this soon is refunded, although the
		// event still fires for it.
		Assert.Equal(9f, p.GetComponent<HealthScript>().GetCurrentHealth());
		NoErrors();
	}

	[Fact]
	public void OutOfSightItWandersAlongTheRoadsWithoutTurningBackAndChasesAgainOnSight()
	{
		GameObject p = Level();
		p.layer = 2;
		// The first waypoint more than 20 away, so the enemy starts on a road away from the
		// player.
		Vector3 start = City().cityGraph.First(w => Flat(w.p - p.transform.position).magnitude > 20f).p;
		IntegratedEnemyMovement e = Spawn(start + Vector3.up);
		e.chaseTimeLimit = 0.1f;
		Frames(10);
		Vector3 last = Vector3.zero;
		for (int i = 0; i < 150; i++) {
			Frames(1);
			Vector3 v = Flat(e.rigidbody.velocity);
			Assert.True(OffRoad(e.transform.position) < 1.2f);
			// The first pass compares against zero velocity, which gives a dot of 0 and passes;
			// after that, any reversal between frames fails.
			Assert.True(Vector3.Dot(v, last) >= 0f, "turned back at " + e.transform.position);
			last = v;
		}
		Assert.True(Flat(e.transform.position - start).magnitude > 4f);
		// Back on the default layer, the player can be seen again, and within two frames the aggro
		// sound plays.
		p.layer = 0;
		Frames(2);
		Assert.True(e.audio.isPlaying);
		float away = Flat(p.transform.position - e.transform.position).magnitude;
		Frames(100);
		Assert.True(Flat(p.transform.position - e.transform.position).magnitude < away);
		NoErrors();
	}

	[Fact]
	public void WhenTheHiddenPlayerMovesToAWaypointTheEnemyTakesTheShortestRoadsThereEachTime()
	{
		GameObject p = Level();
		p.layer = 2;
		IntegratedEnemyMovement e = Spawn(new Vector3(20f, 1f, 20f));
		// Under 1.5 counts as reaching the waypoint; the second call checks that a new report
		// gives a fresh path.
		Assert.True(Follow(p, e, new Vector3(40f, 0f, 40f)) < 1.5f);
		Assert.True(Follow(p, e, new Vector3(60f, 0f, 20f)) < 1.5f);
		NoErrors();
	}

	/// <summary>Puts the player on the waypoint, lets the city report it once, and gives the nearest the enemy came in 4.6 s on the roads.</summary>
	static float Follow(GameObject p, IntegratedEnemyMovement e, Vector3 waypoint)
	{
		p.transform.position = waypoint + Vector3.up;
		// A short update period lets the city report the new position once within four frames. The
		// long period after that means no further report comes, so the enemy has to path from that
		// single report.
		City().playerMovementUpdatePeriod = 0.05f;
		Frames(4);
		City().playerMovementUpdatePeriod = 100f;
		// 100 is only a starting upper bound for the minimum.
		float nearest = 100f;
		for (int i = 0; i < 230; i++) {
			Frames(1);
			Assert.True(OffRoad(e.transform.position) < 1.2f, "off the road at " + e.transform.position);
			nearest = Mathf.Min(nearest, Flat(waypoint - e.transform.position).magnitude);
		}
		return nearest;
	}

	[Fact]
	public void TheGunUserWalksToTheNearestDropThenStopsAtShootingDistance()
	{
		GameObject p = Level();
		Vector3 at = Inward(p, 30f);
		GameObject g = (GameObject)Object.Instantiate(Scenes.GunUsingEnemy(), at, Quaternion.identity);
		Object.Instantiate(Scenes.GunDropPrefab(), at + new Vector3(0f, 0f, -9f), Quaternion.identity);
		Object.Instantiate(Scenes.GunDropPrefab(), at + new Vector3(0f, 0f, 5f), Quaternion.identity);
		Frames(40);
		// The drop 5 ahead in z is nearer than the one 9 behind, so after 40 frames the gun user
		// is heading toward +z.
		Assert.True(g.transform.position.z > at.z + 2f);
		Frames(200);
		float d = Flat(p.transform.position - g.transform.position).magnitude;
		Assert.True(d < 15f && d > 12f, "stopped at " + d);
		// Exactly zero, not just slow.
		Assert.True(g.rigidbody.velocity == Vector3.zero);
		NoErrors();
	}

	[Fact]
	public void ADeadEnemyDissolvesKeepsOnlyItsLooksAndSoundThenGoes()
	{
		GameObject p = Level();
		GameObject e = Spawn(Inward(p, 20f)).gameObject;
		Frames(1);
		// Five damage is an enemy's whole health; the gun tests' enemies also start at 5.
		e.GetComponent<HealthScript>().TakeDamage(5f);
		Assert.True(e.GetComponent<ParticleSystem>().isPlaying);
		Frames(10);
		Assert.Equal("Dissolve", e.renderer.sharedMaterial.name);
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		e.renderer.GetPropertyBlock(block);
		Assert.True(block.GetFloat("_DissolveFactor") > 0.1f);
		// Sorted type names: the movement, health, physics and particle components are gone by
		// now, leaving only the looks and the sound.
		Assert.Equal(new[] { "AudioSource", "DummyEnemyScript", "MeshFilter", "MeshRenderer", "Transform" }, e.GetComponents(typeof(Component)).Select(c => c.GetType().Name).OrderBy(n => n));
		Frames(45);
		// Unity's overloaded == reports a destroyed object as null.
		Assert.True(e == null);
		NoErrors();
	}
}
