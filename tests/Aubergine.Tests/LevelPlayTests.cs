/*
 * These tests load the integrated level and drive it through the simulated Input: axes, keys,
 * buttons and the mouse. They step Frames and check player movement, aim, damage, pause, spawn
 * waves, the goal arrow and the muzzle flashes. Input state persists until it is set again, so
 * each test resets the axes and buttons it set. Level waits for the player to land; Press gives a
 * one-frame key tap. Speed ignores vertical motion, Equip arms a machine gun, and LoseScreen
 * returns GameState's dieObject.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The integrated level as the game joins it: movement, aim, damage, pause, waves and the goal.</summary>
public class LevelPlayTests : Play
{
	static GameObject Level()
	{
		Engine.LoadScene("IntegratedLevel");
		// The goal and spawn triggers stay where the level puts them, unlike in the enemy tests.
		Frames(75);
		return GameObject.FindWithTag("Player");
	}

	static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Frames(1);
		// The key is down for exactly one frame and up on the next, so a single press is seen.
		Input.SetKey(key, false);
		Frames(1);
	}

	static float Speed(GameObject go)
	{
		Vector3 v = go.rigidbody.velocity;
		// Vertical velocity is dropped, so jumping or falling does not count; a velocity of (3,
		// -9, 4) gives 5.
		return new Vector2(v.x, v.z).magnitude;
	}

	static GunBase Equip(GameObject player)
	{
		player.GetComponent<PlayerWeapon>().EquipWeapon(Scenes.MachineGun());
		Frames(1);
		// The gun's GunBase is read from the object PlayerWeapon holds, one frame after equipping.
		return player.GetComponent<PlayerWeapon>().gun.GetComponent<GunBase>();
	}

	static GameObject LoseScreen()
	{
		return ((GameState)Object.FindObjectOfType(typeof(GameState))).dieObject;
	}

	[Fact]
	public void AnAxisMovesOnlyTheGroundedPlayerJumpLiftsItGravityLandsItAndFootstepsFollow()
	{
		// Still dropping in, the player's looping footsteps are silent.
		Engine.LoadScene("IntegratedLevel");
		Frames(10);
		GameObject p = GameObject.FindWithTag("Player");
		AudioSource steps = p.GetComponent<AudioSource>();
		// Ten frames in, the player is still above y 2 and the footstep loop is already playing,
		// but at zero volume.
		Assert.True(steps.isPlaying && steps.volume == 0f && p.transform.position.y > 2f);
		// 10 + 65 frames matches the wait in Level.
		Frames(65);
		Vector3 start = p.transform.position;
		Assert.Equal(0f, steps.volume);
		Input.SetAxis("Vertical", 1f);
		Frames(25);
		Assert.True(Vector3.Dot(p.transform.position - start, p.transform.forward) > 4f);
		// Walking on the ground raises the footsteps to full volume, and stopping fades them back
		// to 0.
		Assert.Equal(1f, steps.volume, 3);
		Assert.True(steps.isPlaying);
		Input.SetAxis("Vertical", 0f);
		Frames(25);
		Assert.Equal(0f, steps.volume, 3);
		// The player stops dead once the axis returns to 0, with no sliding.
		Assert.Equal(0f, Speed(p), 3);
		Input.SetButton("Jump", true);
		Frames(1);
		Input.SetButton("Jump", false);
		// The axis is applied while airborne: the player rises more than 1.5 but gains no
		// horizontal speed.
		Input.SetAxis("Horizontal", 1f);
		Frames(20);
		Assert.True(p.transform.position.y > start.y + 1.5f);
		Assert.Equal(0f, Speed(p), 3);
		Input.SetAxis("Horizontal", 0f);
		Frames(60);
		// After 60 frames, gravity has brought the player back to the starting height, to one
		// decimal.
		Assert.Equal(start.y, p.transform.position.y, 1);
		NoErrors();
	}

	[Fact]
	public void ShiftSprintsForSprintLengthThenCoolsDownAndReleaseEndsIt()
	{
		GameObject p = Level();
		Input.SetAxis("Horizontal", 1f);
		Input.SetKey(KeyCode.LeftShift, true);
		Frames(5);
		// Sprinting is 20 against a walk of 10.
		Assert.Equal(20f, Speed(p), 1);
		Input.SetAxis("Horizontal", 0f);
		Frames(50);
		Input.SetAxis("Horizontal", -1f);
		Frames(5);
		// Shift is still held, yet 55 frames later the speed is back to 10: the sprint has run its
		// length.
		Assert.Equal(10f, Speed(p), 1);
		// A fresh press during the cooldown does not sprint again.
		Press(KeyCode.LeftShift);
		Input.SetKey(KeyCode.LeftShift, true);
		Frames(3);
		Assert.Equal(10f, Speed(p), 1);
		Input.SetKey(KeyCode.LeftShift, false);
		Input.SetAxis("Horizontal", 0f);
		// After 100 frames, the cooldown is over and shift sprints again.
		Frames(100);
		Input.SetAxis("Horizontal", 1f);
		Input.SetKey(KeyCode.LeftShift, true);
		Frames(5);
		Assert.Equal(20f, Speed(p), 1);
		Input.SetKey(KeyCode.LeftShift, false);
		Frames(5);
		// Releasing shift ends the sprint at once.
		Assert.Equal(10f, Speed(p), 1);
		NoErrors();
	}

	[Fact]
	public void TheReticuleLandsWhereTheMouseRayMeetsTheGroundNearThePlayerAtTheCentre()
	{
		GameObject p = Level();
		Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
		Frames(1);
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// The point where the ray meets the y = 0 plane: t = -origin.y / direction.y. For example,
		// an origin at y 20 with a direction y of -0.5 gives t = 40.
		Vector3 hit = ray.GetPoint(-ray.origin.y / ray.direction.y);
		Assert.True((GameObject.Find("Reticule").transform.position - hit).magnitude < 0.01f);
		Assert.True((hit - p.transform.position).magnitude < 2f, "aimed at " + hit);
		// AimVector is the normalised direction from the player to the reticule point.
		Assert.True((p.GetComponent<AimScript>().AimVector - (hit - p.transform.position).normalized).magnitude < 0.001f);
		NoErrors();
	}

	[Fact]
	public void APassedTerrainsColliderTakesTheAimAndAMissKeepsTheReticule()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(-200f, 3f, -200f), new Vector3(-200f, 3f, 300f), new Vector3(300f, 3f, 300f), new Vector3(300f, 3f, -200f) };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		GameObject terrain = new GameObject("Terrain");
		terrain.AddComponent<MeshCollider>().sharedMesh = mesh;
		// This plane at y 3 is handed to the level through PassedObjectScript, and the player then
		// stands on it at about y 4.
		new GameObject("PassedObjects").AddComponent<PassedObjectScript>().terrain = terrain;
		GameObject p = Level();
		Transform reticule = GameObject.Find("Reticule").transform;
		Assert.Equal(4f, p.transform.position.y, 1);
		Input.SetMousePosition(new Vector3(300f, 200f, 0f));
		Frames(1);
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// The same plane intersection as in the previous test, but against y 3: t = (3 - origin.y)
		// / direction.y.
		Vector3 hit = ray.GetPoint((3f - ray.origin.y) / ray.direction.y);
		Assert.True((reticule.position - hit).magnitude < 0.01f);
		// Far above the screen, the ray misses the terrain, and the reticule keeps its last
		// position.
		Input.SetMousePosition(new Vector3(300f, 100000f, 0f));
		Frames(1);
		Assert.True((reticule.position - hit).magnitude < 0.01f);
		NoErrors();
	}

	[Fact]
	public void ASecondHitWithinASecondIsRefundedAndZeroHealthShowsTheLoseScreen()
	{
		GameObject p = Level();
		HealthScript health = p.GetComponent<HealthScript>();
		// Counts the live AudioSources playing the Hit clip, one per hit sound made.
		System.Func<int> hitSounds = () => Object.FindObjectsOfType(typeof(AudioSource)).Count(a => ((AudioSource)a).clip.name == "Hit");
		health.TakeDamage(1f);
		Frames(1);
		health.TakeDamage(1f);
		// The hit one frame later is refunded: health stays at 9 and no second sound plays.
		Assert.Equal(9f, health.GetCurrentHealth());
		Assert.Equal(1, hitSounds());
		Frames(50);
		// Fifty frames is one second, since these tests take 230 frames as 4.6 s. This later hit
		// counts.
		health.TakeDamage(1f);
		Assert.Equal(8f, health.GetCurrentHealth());
		Frames(55);
		health.TakeDamage(20f);
		// The lose screen appears on the next frame, not within the TakeDamage call, and health
		// stops at 0 rather than going negative.
		Assert.False(LoseScreen().activeSelf);
		Frames(1);
		Assert.Equal(0f, health.GetCurrentHealth());
		Assert.True(LoseScreen().activeSelf);
		NoErrors();
	}

	[Fact]
	public void AHitShakesTheCameraAndSwellsThePlayerThenBothRestore()
	{
		GameObject p = Level();
		Transform cam = Camera.main.transform;
		Quaternion rest = cam.rotation;
		p.GetComponent<HealthScript>().TakeDamage(1f);
		Frames(1);
		Assert.NotEqual(rest.x, cam.rotation.x);
		// A hit swells the displacement to 0.5; 0.1 is the value it returns to.
		Assert.Equal(0.5f, p.renderer.material.GetFloat("_Displacement"));
		Frames(10);
		Assert.True(cam.rotation == rest);
		// Ten frames later, the shake has ended and the camera sits back on CameraPoint.
		Assert.True(GameObject.Find("CameraPoint").transform.position == cam.position);
		Frames(25);
		Assert.Equal(0.1f, p.renderer.material.GetFloat("_Displacement"));
		Assert.Equal(Color.white, p.renderer.sharedMaterial.color);
		NoErrors();
	}

	[Fact]
	public void KShowsTheLoseScreenWhoseButtonLoadsTheTitle()
	{
		Level();
		Press(KeyCode.K);
		Assert.True(LoseScreen().activeSelf);
		// This mouse position is taken as the lose screen's button; clicking it loads the title
		// scene.
		Input.SetMousePosition(new Vector3(Screen.width * 0.06f, Screen.height * 0.1f, 0f));
		Input.SetMouseButton(0, true);
		Frames(1);
		Assert.Equal("FakeTitleScene", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void EscapeStopsTimeScalesTheVolumeAndGunsIgnoreTheTriggerUntilEscapeAgain()
	{
		GameObject p = Level();
		GunBase gun = Equip(p);
		float volume = AudioListener.volume;
		Press(KeyCode.Escape);
		Assert.Equal(0f, Time.timeScale);
		// Pausing stops time and drops the listener volume to a quarter.
		Assert.Equal(volume * 0.25f, AudioListener.volume, 4);
		Input.SetButton("Trigger", true);
		Frames(5);
		// While paused, holding the trigger for five frames spends no ammo.
		Assert.Equal(100, gun.ammo);
		Input.SetButton("Trigger", false);
		Press(KeyCode.Escape);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(volume, AudioListener.volume, 4);
		Input.SetButton("Trigger", true);
		Frames(5);
		Assert.True(gun.ammo < 100);
		NoErrors();
	}

	[Fact]
	public void ASpawnTriggerNearThePlayerSpawnsWaveNumberPlusOneEnemiesOneByOneAndGoes()
	{
		// The first trigger of the level queues one enemy, the second two, and a replay of the
		// level starts from one again.
		GameObject p = Level();
		Wave(p, 0);
		Wave(p, 1);
		// A fresh load of the level restarts the wave count, so its first trigger spawns one enemy
		// again.
		Application.LoadLevel("IntegratedLevel");
		Frames(1);
		Wave(Level(), 0);
		NoErrors();
	}

	/// <summary>Brings a trigger near the player and checks that it spawns wave + 1 enemies one by one and goes.</summary>
	static void Wave(GameObject p, int wave)
	{
		int before = GameObject.FindGameObjectsWithTag("Enemy").Length;
		IntegratedSpawnTrigger trigger = (IntegratedSpawnTrigger)Object.FindObjectOfType(typeof(IntegratedSpawnTrigger));
		// Each queued entry then spawns one enemy, not the swarm's two.
		trigger.enemyTypes = new List<GameObject> { Scenes.Enemy(), Scenes.Enemy() };
		trigger.transform.position = p.transform.position + new Vector3(5f, 0f, 0f);
		Frames(1);
		// The trigger's sound starts on the frame the player comes within 5.
		Assert.True(trigger.audio.isPlaying);
		Frames(20);
		Assert.Equal(before, GameObject.FindGameObjectsWithTag("Enemy").Length);
		Frames(10);
		// The first enemy appears between 21 and 30 frames after the trigger is reached.
		Assert.Equal(before + 1, GameObject.FindGameObjectsWithTag("Enemy").Length);
		// Each further enemy comes within 26 frames, plus a margin of 5; for wave 1 that is 31
		// frames.
		Frames(26 * wave + 5);
		Assert.Equal(before + wave + 1, GameObject.FindGameObjectsWithTag("Enemy").Length);
		// Once its wave has spawned, the trigger destroys itself.
		Assert.True(trigger == null);
	}

	[Fact]
	public void ASwarmEntrySpawnsTwoEnemiesOnOppositeSidesOfTheTrigger()
	{
		GameObject p = Level();
		IntegratedSpawnTrigger trigger = (IntegratedSpawnTrigger)Object.FindObjectOfType(typeof(IntegratedSpawnTrigger));
		trigger.enemyTypes = new List<GameObject> { Scenes.EnemySwarm(), Scenes.EnemySwarm() };
		trigger.transform.position = p.transform.position + new Vector3(5f, 0f, 0f);
		Vector3 at = trigger.transform.position;
		for (int i = 0; i < 40 && GameObject.FindGameObjectsWithTag("Enemy").Length == 0; i++)
			Frames(1);
		GameObject[] two = GameObject.FindGameObjectsWithTag("Enemy");
		Assert.Equal(2, two.Length);
		// The pair's midpoint is exactly the trigger's x and z, at height 2.
		Assert.True((two[0].transform.position + two[1].transform.position) * 0.5f == new Vector3(at.x, 2f, at.z));
		// Two apart, so each enemy stands 1 from the trigger on opposite sides.
		Assert.Equal(2f, (two[0].transform.position - two[1].transform.position).magnitude, 3);
		NoErrors();
	}

	[Fact]
	public void TheArrowPointsAtTheGoalAheadOrBehindAndReachingTheGoalLoadsTheWinLevel()
	{
		GameObject p = Level();
		GameObject arrow = GameObject.Find("Arrow");
		GameObject goal = GameObject.FindWithTag("Goal");
		Assert.True(arrow.renderer.enabled);
		// Turning the player 100° makes sure the arrow follows the goal and not the player's
		// facing.
		p.transform.rotation = Quaternion.Euler(0f, 100f, 0f);
		foreach (Vector3 d in new[] { new Vector3(5f, 0f, 8f), new Vector3(-5f, 0f, -8f) }) {
			goal.transform.position = p.transform.position + d;
			Frames(1);
			float bearing = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
			// The arrow's yaw is expected to be the bearing plus 90. Adding 720 keeps the modulo
			// positive, and off near 0 or 360 means a match. For the goal ahead at (5, 8), the
			// bearing is about 32°, so the arrow should read about 122°.
			float off = (bearing + 90f - arrow.transform.eulerAngles.y + 720f) % 360f;
			Assert.True(off < 1f || off > 359f, "off by " + off);
		}
		// An enemy in the goal wins nothing.
		Object.Instantiate(Scenes.Enemy(), goal.transform.position, Quaternion.identity);
		Frames(2);
		// Only the player reaching the goal loads the win level.
		Assert.Equal("IntegratedLevel", Application.loadedLevelName);
		p.transform.position = goal.transform.position;
		Frames(2);
		Assert.Equal("WinLevel", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void EachGunsMuzzleFlashEmitsWhileItsButtonFiresWithAmmo()
	{
		GameObject p = Level();
		GunBase gun = Equip(p);
		// The spin gun goes to the subweapon slot, so the machine gun stays in the main slot.
		p.GetComponent<PlayerWeapon>().EquipWeapon(Scenes.SpinGun());
		Frames(1);
		// The test takes the first flash as the machine gun's and the second as the spin gun's.
		ParticleSystem[] flashes = Object.FindObjectsOfType(typeof(ParticleSystem)).Cast<ParticleSystem>().Where(f => f.name == "MuzzleFlash(Clone)").ToArray();
		Assert.False(flashes[0].enableEmission || flashes[1].enableEmission);
		// Mouse button 0 fires the main gun and button 1 the subweapon; each lights only its own
		// flash.
		Input.SetMouseButton(0, true);
		Frames(2);
		Assert.True(flashes[0].enableEmission);
		Assert.False(flashes[1].enableEmission);
		Input.SetMouseButton(0, false);
		Input.SetMouseButton(1, true);
		Frames(2);
		Assert.False(flashes[0].enableEmission);
		Assert.True(flashes[1].enableEmission);
		Input.SetMouseButton(1, false);
		// With no ammo, holding the trigger shows no flash.
		gun.ammo = 0;
		Input.SetMouseButton(0, true);
		Frames(2);
		Assert.False(flashes[0].enableEmission);
		NoErrors();
	}
}
