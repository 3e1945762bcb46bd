using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J7: each gun as the player holds it, fired by its trigger at enemies, with its bullets.</summary>
public class GunTests : Play
{
	[Fact]
	public void MachineGunFiresAtItsRateWhileHeldAndItsBulletsTakeTheirDamage()
	{
		MachineGunScript gun = Armory.Arm<MachineGunScript>(Scenes.MachineGun(), new Vector3(0f, 0f, 10f));
		HealthScript enemy = Armory.Enemy(new Vector3(0f, 0f, 6f));
		// A shot every sixth frame: five frames of 0.02 s add up to just under 0.1 s.
		Armory.Pull("Trigger", 13);
		Frames(20);
		Assert.Equal(97, gun.ammo);
		Assert.Equal(2f, enemy.GetCurrentHealth());
		Assert.Empty(Object.FindObjectsOfType(typeof(NormalBulletScript)));
		NoErrors();
	}

	[Fact]
	public void PistolFiresOnceAPressNotWhileReloadingAndSoundsEmpty()
	{
		PistolScript gun = Armory.Arm<PistolScript>(Scenes.Pistol(), new Vector3(0f, 0f, 10f));
		Armory.Pull("Trigger", 10);
		Assert.Equal(19, gun.ammo);
		Armory.Pull("Trigger", 1);
		Assert.Equal(19, gun.ammo);
		Frames(5);
		Armory.Pull("Trigger", 1);
		Assert.Equal(18, gun.ammo);
		Frames(20);
		gun.ammo = 0;
		Armory.Pull("Trigger", 1);
		Assert.True(gun.GetComponent<GunSounds>().EmptySound.isPlaying);
		Assert.Equal(2, Object.FindObjectsOfType(typeof(NormalBulletScript)).Length);
		NoErrors();
	}

	[Fact]
	public void SpreadBeamHitsAndPushesEveryEnemyOnItsLineAtItsRateOfFire()
	{
		SpreadGunScript gun = Armory.Arm<SpreadGunScript>(Scenes.SpreadGun(), new Vector3(0f, 0f, 10f));
		gun.numShots = 1;
		gun.SpreadAngle = 0f;
		gun.rateOfFire = 0.5f;
		HealthScript near = Armory.Enemy(new Vector3(0f, 0f, 2f)), far = Armory.Enemy(new Vector3(0f, 0f, 4.5f));
		HealthScript beyond = Armory.Enemy(new Vector3(0f, 0f, 8f)), aside = Armory.Enemy(new Vector3(3f, 0f, 3f));
		// Between them on the line, an enemy without health is only pushed.
		Rigidbody bare = Armory.EnemyWithoutHealth(new Vector3(0f, 0f, 3.25f));
		Armory.Pull("Trigger", 1);
		Frames(1);
		Assert.Equal(new[] { 3f, 3f, 5f, 5f }, new[] { near, far, beyond, aside }.Select(e => e.GetCurrentHealth()));
		Assert.True(bare.velocity.z > 0f && near.rigidbody.velocity.z > 0f && far.rigidbody.velocity.z > 0f);
		Assert.Equal(19, gun.ammo);
		// A press within rateOfFire of the shot fires nothing; one after it fires.
		Armory.Pull("Trigger", 1);
		Assert.Equal(19, gun.ammo);
		Frames(25);
		Armory.Pull("Trigger", 1);
		Assert.Equal(18, gun.ammo);
		NoErrors();
	}

	[Fact]
	public void LaserEndsAtTheFirstWallBurnsWhatItTouchesDrainsAndGoesOnRelease()
	{
		LaserGunScript gun = Armory.Arm<LaserGunScript>(Scenes.LaserGun(), new Vector3(0f, 0f, 10f));
		foreach (float z in new[] { 8f, 12f }) {
			GameObject wall = Scenes.Make("Wall", null, new Vector3(0f, 0f, z));
			wall.layer = LayerMask.NameToLayer("Walls");
			Scenes.Box(wall, new Vector3(10f, 4f, 1f));
		}
		HealthScript enemy = Armory.Enemy(new Vector3(0f, 0f, 4f)), behind = Armory.Enemy(new Vector3(0f, 0f, 10f));
		Input.SetButton("Trigger", true);
		Frames(26);
		LaserScript beam = (LaserScript)Object.FindObjectOfType(typeof(LaserScript));
		Assert.Equal(new Vector3(0f, 0f, 7.5f), beam.GetComponent<LineRenderer>().GetPosition(1));
		Assert.Equal(5f - 5f * 0.02f * 23, enemy.GetCurrentHealth(), 3);
		Assert.Equal(5f, behind.GetCurrentHealth());
		Assert.Equal(45, gun.ammo);
		Input.SetButton("Trigger", false);
		Frames(1);
		Assert.Null(Object.FindObjectOfType(typeof(LaserScript)));
		NoErrors();
	}

	[Fact]
	public void LightningChainsToTheNearestEnemyNotHitYetHoldsOverADyingOneAndStartsAfreshEachPress()
	{
		LightningGunScript gun = Armory.Arm<LightningGunScript>(Scenes.LightningGun(), new Vector3(0f, 0f, 10f));
		// From the player c is nearer than b, but from a, b is.
		HealthScript a = Armory.Enemy(new Vector3(0f, 0f, 3f)), b = Armory.Enemy(new Vector3(0f, 0f, 8f)), c = Armory.Enemy(new Vector3(-5f, 0f, 0f));
		b.startingHealth = 1;
		Input.SetButton("Trigger", true);
		Frames(10);
		Assert.Equal(new[] { a.gameObject, b.gameObject, c.gameObject }, gun.targets);
		Assert.Equal(3, Object.FindObjectsOfType(typeof(ChainLightningScript)).Length);
		Assert.True(b.GetCurrentHealth() < 1f);
		// b, in the middle, dies and dissolves, still linked; once it is gone, c still burns.
		GameObject middle = b.gameObject;
		Frames(20);
		Assert.Null(middle.GetComponent<HealthScript>());
		Assert.Equal(3, Object.FindObjectsOfType(typeof(ChainLightningScript)).Length);
		Frames(45);
		Assert.True(middle == null);
		float burning = c.GetCurrentHealth();
		Frames(1);
		Assert.True(c.GetCurrentHealth() < burning);
		Input.SetButton("Trigger", false);
		Frames(1);
		float before = a.GetCurrentHealth();
		Armory.Pull("Trigger", 5);
		Assert.True(a.GetCurrentHealth() < before);
		NoErrors();
	}

	[Fact]
	public void LightningTapLeavesNoLinkRunningDryEndsTheChainAndAPressAtZeroMakesNone()
	{
		LightningGunScript gun = Armory.Arm<LightningGunScript>(Scenes.LightningGun(), new Vector3(0f, 0f, 10f));
		HealthScript[] enemies = { Armory.Enemy(new Vector3(0f, 0f, 3f)), Armory.Enemy(new Vector3(0f, 0f, 8f)), Armory.Enemy(new Vector3(-5f, 0f, 0f)) };
		// The whole chain starts in the press frame, so a one-frame tap's release takes every link.
		Armory.Pull("Trigger", 1);
		float[] left = enemies.Select(e => e.GetCurrentHealth()).ToArray();
		Frames(10);
		Assert.Empty(Object.FindObjectsOfType(typeof(ChainLightningScript)));
		Assert.Equal(left, enemies.Select(e => e.GetCurrentHealth()));

		gun.ammo = 2;
		Input.SetButton("Trigger", true);
		Frames(30);
		Assert.Equal(0, gun.ammo);
		Assert.Empty(Object.FindObjectsOfType(typeof(ChainLightningScript)));
		Assert.Empty(gun.targets);
		left = enemies.Select(e => e.GetCurrentHealth()).ToArray();
		Input.SetButton("Trigger", false);
		Frames(1);
		Armory.Pull("Trigger", 5);
		Assert.Empty(Object.FindObjectsOfType(typeof(ChainLightningScript)));
		Assert.Equal(left, enemies.Select(e => e.GetCurrentHealth()));
		Assert.Equal(0, gun.ammo);
		NoErrors();
	}

	[Fact]
	public void SpinBulletsStopAtSpinDistanceAndTurnWithTheGunAsHoldVolumeFollowsTheCount()
	{
		SpinGunScript gun = Armory.Arm<SpinGunScript>(Scenes.SpinGun(), new Vector3(0f, 0f, 10f));
		AudioSource hold = gun.GetComponent<GunSounds>().HoldSound;
		Armory.Pull("Trigger2", 13);
		Assert.True(hold.isPlaying && hold.volume > 0f);
		Frames(20);
		SpinBulletScript[] bullets = Object.FindObjectsOfType(typeof(SpinBulletScript)).Cast<SpinBulletScript>().ToArray();
		Assert.Equal(3, bullets.Length);
		Vector3 before = bullets[0].transform.position;
		Frames(5);
		foreach (SpinBulletScript b in bullets) {
			Assert.Equal(gun.transform, b.transform.parent);
			Assert.InRange(Vector3.Distance(b.transform.position, gun.transform.position), 5f, 5.5f);
		}
		Assert.True(Vector3.Distance(before, bullets[0].transform.position) > 1f);
		Frames(165);
		Assert.Equal(2 / 20f, hold.volume);
		NoErrors();
	}

	[Fact]
	public void PuppyLatchesOntoTheEnemyNearestItsOwnerAndDrainsItUntilMaxDamage()
	{
		PuppyGunScript gun = Armory.Arm<PuppyGunScript>(Scenes.PuppyGun(), new Vector3(0f, 0f, 10f));
		gun.bulletPrefab.GetComponent<PuppyBulletScript>().maxDamage = 1f;
		// Both are in reach of the puppy; the owner then stands nearer the second.
		HealthScript nearPuppy = Armory.Enemy(new Vector3(1.2f, 0f, 0f)), nearOwner = Armory.Enemy(new Vector3(0f, 0f, 1.8f));
		// Nearer the owner still, an enemy without health is passed over.
		Armory.EnemyWithoutHealth(new Vector3(-1f, 0f, 4f));
		Input.SetButton("Trigger2", true);
		Frames(1);
		GameObject.FindWithTag("Player").transform.position = new Vector3(0f, 0f, 4f);
		Input.SetButton("Trigger2", false);
		Frames(40);
		Assert.Equal(5f, nearPuppy.GetCurrentHealth());
		Assert.Equal(4f, nearOwner.GetCurrentHealth(), 1);
		Assert.Null(Object.FindObjectOfType(typeof(PuppyBulletScript)));
		Assert.Equal(9, gun.ammo);
		NoErrors();
	}

	[Fact]
	public void GunSoundsPressThenHoldAfterThePressClipThenReleaseStopsTheHold()
	{
		GunSounds sounds = Armory.Arm<MachineGunScript>(Scenes.MachineGun(), new Vector3(0f, 0f, 10f)).GetComponent<GunSounds>();
		Assert.Equal(sounds.transform, sounds.HoldSound.transform.parent);
		Input.SetButton("Trigger", true);
		Frames(1);
		Assert.True(sounds.PressSound.isPlaying);
		Assert.False(sounds.HoldSound.isPlaying);
		Frames(25);
		Assert.True(sounds.HoldSound.isPlaying);
		Input.SetButton("Trigger", false);
		Frames(1);
		Assert.False(sounds.HoldSound.isPlaying);
		Assert.True(sounds.ReleaseSound.isPlaying);
		Assert.False(sounds.EmptySound.isPlaying);
		NoErrors();
	}
}

/// <summary>The player's parts that a gun needs, in a small scene under a camera looking down, and enemies.</summary>
internal static class Armory
{
	/// <summary>Builds the scene, starts it, equips the gun as a GunDrop does, aims at a point and starts the gun.</summary>
	public static T Arm<T>(GameObject gunPrefab, Vector3 aim) where T : GunBase
	{
		Engine.BuildScene(() => {
			Scenes.Box(Scenes.Make("Ground", null, new Vector3(0f, -1f, 0f)), new Vector3(100f, 1f, 100f));
			GameObject cam = Scenes.Make("Main Camera", null, new Vector3(0f, 30f, 0f));
			cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			Scenes.MainCamera(cam, false);
			Scenes.Make("Gun Text", cam.transform, new Vector3(-6f, -3f, 12f));
			Scenes.Make("Health Text", cam.transform, new Vector3(-6f, -4f, 12f));
			Scenes.Make("GameState", null, Vector3.zero).AddComponent<GameState>();
			GameObject p = Scenes.Make("Player", null, Vector3.zero);
			p.tag = "Player";
			Scenes.Shape(p).sharedMaterial.SetFloat("_Displacement", 0.1f);
			p.AddComponent<AimScript>().reticule = Scenes.Shape(Scenes.Make("Reticule", null, Vector3.zero)).gameObject;
			p.AddComponent<PlayerWeapon>().equipSound = Scenes.Clip("Equip");
			p.AddComponent<PlayerSubweapon>().equipSound = Scenes.Clip("Equip");
			p.AddComponent<GUIPolish>();
		});
		Engine.Tick(0.02f);
		GameObject player = GameObject.FindWithTag("Player");
		player.GetComponent<PlayerWeapon>().EquipWeapon(gunPrefab);
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(aim));
		Engine.Tick(0.02f);
		return player.GetComponentInChildren<T>();
	}

	/// <summary>An enemy as the spawn triggers make them, at a point.</summary>
	public static HealthScript Enemy(Vector3 at)
	{
		return ((GameObject)Object.Instantiate(Scenes.Enemy(), at, Quaternion.identity)).GetComponent<HealthScript>();
	}

	/// <summary>A body on the Enemies layer without health, at a point.</summary>
	public static Rigidbody EnemyWithoutHealth(Vector3 at)
	{
		Rigidbody bare = Scenes.Make("Bare", null, at).AddComponent<Rigidbody>();
		bare.gameObject.layer = LayerMask.NameToLayer("Enemies");
		Scenes.Box(bare.gameObject, Vector3.one * 0.5f);
		return bare;
	}

	/// <summary>Holds a trigger button for some frames, then lets it go for one.</summary>
	public static void Pull(string button, int frames)
	{
		Input.SetButton(button, true);
		Engine.Tick(0.02f, frames);
		Input.SetButton(button, false);
		Engine.Tick(0.02f);
	}
}
