using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The waypoint demo level: CityManagerScript's tracking, the spawner, its enemies and the player.</summary>
public class DemoLevelTests : Play
{
	// A ring 0-1-2-3-0; from 0 to 2 the way by 1 (80) is shorter than the way by 3 (105).
	static readonly Vector3[] points = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 40f), new Vector3(40f, 0f, 40f), new Vector3(40f, 0f, -20f) };

	/// <summary>The Waypoint-tagged objects, made out of id order, and the manager.</summary>
	static CityManagerScript City()
	{
		foreach (int id in new[] { 2, 0, 3, 1 }) {
			GameObject w = Scenes.Make("Waypoint" + id, null, points[id]);
			w.tag = "Waypoint";
			Scenes.Shape(w);
			WaypointScript s = w.AddComponent<WaypointScript>();
			s._id = id;
			s.n = new List<int> { (id + 3) % 4, (id + 1) % 4 };
		}
		GameObject m = Scenes.Make("CityWaypointManager", null, Vector3.zero);
		m.tag = "CityWaypointManager";
		return m.AddComponent<CityManagerScript>();
	}

	/// <summary>The level: the player starts at waypoint 3; a spawner on the way to 2 has its Cube at 0.</summary>
	static void Level()
	{
		typeof(SpawnEnemiesScript).GetField("WaveNumber", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		Scenes.Box(Scenes.Make("Ground", null, new Vector3(0f, -0.5f, 0f)), new Vector3(200f, 1f, 200f));
		Scenes.MainCamera(Scenes.Make("Main Camera", null, new Vector3(0f, 30f, 0f)), false).transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		GameObject p = Engine.Prefab("Player");
		p.tag = "Player";
		p.AddComponent<CharacterController>();
		p.AddComponent<MovementScript>().speed = 20f;
		p.AddComponent<AimScript>();
		p.AddComponent<HealthScript>().startingHealth = 10;
		StartGameScript start = Scenes.Make("Start", null, points[3] + Vector3.up).AddComponent<StartGameScript>();
		start.Player = p;
		start.Reticule = Engine.Prefab("Reticule");
		City();
		GameObject spawner = Scenes.Make("Spawner", null, new Vector3(40f, 1f, 0f));
		Scenes.Shape(spawner);
		Scenes.Box(spawner, new Vector3(10f, 4f, 4f)).isTrigger = true;
		Scenes.Shape(Scenes.Make("Cube", spawner.transform, new Vector3(-40f, 0f, 0f)));
		SpawnEnemiesScript s = spawner.AddComponent<SpawnEnemiesScript>();
		s.EnemyObject = new List<GameObject> { Scenes.Enemy(), Scenes.EnemySwarm() };
		s.SpawnEffect = Engine.Prefab("SpawnEffect");
		s.HoardCount = 1;
	}

	static EnemyMoveScript[] Enemies()
	{
		return Object.FindObjectsOfType(typeof(EnemyMoveScript)).Cast<EnemyMoveScript>().ToArray();
	}

	[Fact]
	public void J15_CityManagerFollowsThePlayerFromLocalityToLocality()
	{
		CityManagerScript city = null;
		GameObject player = null;
		Build(() => {
			player = Scenes.Make("Player", null, new Vector3(1f, 0f, 2f));
			player.tag = "Player";
			city = City();
		});
		int moved = -1;
		city.PlayerMovedEvent += id => moved = id;
		Frames(1);
		Assert.Equal(0, city.GetPlayerLocality());
		Assert.False(GameObject.Find("Waypoint0").renderer.enabled);
		// Past the midpoint towards 1: reported at the next once-a-second check.
		player.transform.position = new Vector3(0f, 0f, 25f);
		Frames(55);
		Assert.Equal(1, moved);
		Assert.Equal(1, city.GetPlayerLocality());
		// A long move, beyond every neighbour: found again by the reset after 5 s.
		player.transform.position = points[3];
		Frames(200);
		Assert.Equal(1, city.GetPlayerLocality());
		Frames(60);
		Assert.Equal(3, city.GetPlayerLocality());
		// Over 5 s in one locality, then a step closer to neighbour 0: still followed.
		Frames(300);
		player.transform.position = new Vector3(15f, 0f, -5f);
		Frames(60);
		Assert.Equal(0, city.GetPlayerLocality());
		NoErrors();
	}

	[Fact]
	public void J16_ThePlayerWalksIntoTheSpawnerAndItsHoardPathsToHimByAStar()
	{
		Build(Level);
		Frames(1);
		GameObject player = GameObject.FindWithTag("Player");
		Assert.Equal("Reticule(Clone)", player.GetComponent<AimScript>().reticule.name);
		Input.SetAxis("Vertical", 1f);
		Frames(40);
		Assert.Equal(-20f + 0.4f * 40, player.transform.position.z, 1);
		EnemyMoveScript[] enemies = Enemies();
		Assert.Empty(enemies);
		for (int i = 0; i < 40 && enemies.Length == 0; i++) {
			Frames(1);
			enemies = Enemies();
		}
		Assert.NotEmpty(enemies);
		foreach (EnemyMoveScript e in enemies) {
			Assert.True(e.transform.position.x < 7f && e.transform.position.z < 7f);
			e.StunTimer = 10f;
		}
		// The player passes the midpoint to 2; the stunned enemies stand still meanwhile.
		Frames(60);
		Input.SetAxis("Vertical", 0f);
		Assert.Equal(2, GameObject.FindWithTag("CityWaypointManager").GetComponent<CityManagerScript>().GetPlayerLocality());
		foreach (EnemyMoveScript e in enemies) {
			Assert.Equal(0f, new Vector2(e.rigidbody.velocity.x, e.rigidbody.velocity.z).magnitude);
			e.StunTimer = 0f;
		}
		Frames(3);
		Vector3 v = Vector3.zero;
		foreach (EnemyMoveScript e in enemies) v += e.rigidbody.velocity;
		// Towards waypoint 1 first: the short way, not straight at the player nor by 3.
		Assert.True(v.z > 0f && Mathf.Abs(v.x) < v.z / 4f, v.ToString());
		NoErrors();
	}

	[Fact]
	public void EnemyHitsThePlayerOnContactOncePerCooldown()
	{
		Build(Level);
		Frames(1);
		GameObject player = GameObject.FindWithTag("Player");
		// An enemy as SpawnDude makes one, touching the player: hits at 0.5 s and 1 s.
		GameObject enemy = Object.Instantiate(Scenes.Enemy(), player.transform.position + new Vector3(0.8f, 0f, 0f), Quaternion.identity) as GameObject;
		enemy.AddComponent<EnemyMoveScript>().Init();
		Frames(60);
		Assert.Equal(8f, player.GetComponent<HealthScript>().GetCurrentHealth());
		NoErrors();
	}

	[Fact]
	public void TheSpawnerFiresOnceAndOnlyForThePlayer()
	{
		Build(Level);
		Frames(1);
		Transform player = GameObject.FindWithTag("Player").transform;
		Vector3 inside = new Vector3(40f, 1f, 0f);
		Object.Instantiate(Scenes.Enemy(), inside, Quaternion.identity);
		Frames(30);
		Assert.Empty(Enemies());
		player.position = inside;
		Frames(30);
		int count = Enemies().Length;
		Assert.NotEqual(0, count);
		player.position = points[3];
		Frames(2);
		player.position = inside;
		Frames(60);
		Assert.Equal(count, Enemies().Length);
		NoErrors();
	}
}
