/*
 * Each test builds a bullet prefab, with Round giving it a body and a sphere and Pistol handing it
 * to the Scenes pistol. It then arms that pistol through Armory, places enemies and walls, pulls
 * the trigger and steps frames. Only then does it check enemy health, bullet velocities, which
 * bullets still exist and the effects left on Camera.main. Enemies nothing reached are asserted at
 * 5 health, and one hit at the pistol's unchanged damage leaves 3. Settings changed on a prefab
 * reach only the rounds fired after the change, and every test ends with NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J8: the other bullets, each fired by the player's pistol, and the lifetime rules of every bullet.</summary>
public class BulletTests : Play
{
	[Fact]
	public void BouncingBulletCountsAWallHitAsABounceThenDiesAtOneTooManyAndHurtsAnEnemy()
	{
		GameObject round = Round(false);
		// Not played on Awake, so the isPlaying check on the first round can pass only if the
		// round itself started the sound after it was spawned.
		Scenes.Sound(round, "Bounce").playOnAwake = false;
		BouncingBullet bouncing = round.AddComponent<BouncingBullet>();
		bouncing.speed = 20f;
		// One bounce allowed: the first round should spend it on the wall at z 4 and survive.
		bouncing.MaxBounces = 1;
		Armory.Arm<PistolScript>(Pistol(round), new Vector3(0f, 0f, 10f));
		Scenes.Box(Scenes.Make("Wall", null, new Vector3(0f, 0f, 4f)), new Vector3(10f, 4f, 1f));
		HealthScript enemy = Armory.Enemy(new Vector3(4f, 0f, 0f));
		Armory.Pull("Trigger", 1);
		Frames(15);
		BouncingBullet first = (BouncingBullet)Object.FindObjectOfType(typeof(BouncingBullet));
		// The fired round's own MaxBounces fell from 1 to 0, while the prefab still holds 1 until
		// the next line.
		Assert.Equal(0, first.MaxBounces);
		Assert.True(first.audio.isPlaying);
		// Rounds fired from here on start with no bounce left, so their next wall hit is one too
		// many.
		bouncing.MaxBounces = 0;
		Shoot(new Vector3(-3f, 0f, 10f));
		Assert.Single(Object.FindObjectsOfType(typeof(BouncingBullet)));
		Shoot(new Vector3(10f, 0f, 0f));
		// The round aimed at the enemy at x 4 takes it from 5 to 3.
		Assert.Equal(3f, enemy.GetCurrentHealth());
		Assert.Single(Object.FindObjectsOfType(typeof(BouncingBullet)));
		NoErrors();
	}

	[Fact]
	public void DivisionBulletSplitsIntoAFanOfPelletsCarryingItsLine()
	{
		GameObject round = Round(true);
		// Tiny, so the pellets just split apart do not touch: the stand-in has no layer matrix.
		round.GetComponent<SphereCollider>().radius = 0.05f;
		round.AddComponent<LineRenderer>();
		DivisionBullet division = round.AddComponent<DivisionBullet>();
		division.speed = 10f;
		division.DivisionTime = 0.2f;
		division.PelletDivisions = 3;
		// If the pellets keep speed 10, the x velocities of -5, 0 and 5 asserted below are turns
		// of -30°, 0° and 30°, since 10 × sin 30° = 5.
		division.AngleRange = 30f;
		division.MaxDivisions = 1;
		division.impactClip = Scenes.Clip("Impact");
		Armory.Arm<PistolScript>(Pistol(round), new Vector3(0f, 0f, 10f));
		HealthScript enemy = Armory.Enemy(new Vector3(0f, 0f, 3.5f));
		Armory.Pull("Trigger", 1);
		Frames(11);
		DivisionBullet[] pellets = Object.FindObjectsOfType(typeof(DivisionBullet)).Cast<DivisionBullet>().ToArray();
		Assert.Equal(new[] { -5, 0, 5 }, pellets.Select(p => Mathf.RoundToInt(p.rigidbody.velocity.x)).OrderBy(x => x));
		// Every pellet holds three line points, the first at the world origin, so the line
		// recorded before the split travels on with each pellet.
		Assert.All(pellets, p => Assert.Equal(3, p.linePositions.Count));
		Assert.All(pellets, p => Assert.Equal(Vector3.zero, p.linePositions[0]));
		Frames(10);
		// The enemy at z 3.5 sits on the middle pellet's path; the test asks only for some damage,
		// not how many pellets hit.
		Assert.True(enemy.GetCurrentHealth() < 5f);
		Assert.Empty(Object.FindObjectsOfType(typeof(DivisionBullet)));
		NoErrors();
	}

	[Fact]
	public void GravityBulletPullsAndHurtsEnemiesInRangeAndSwirlsTheCameraUntilItGoes()
	{
		GameObject round = Round(true);
		round.AddComponent<ParticleSystem>();
		GravityBullet gravity = round.AddComponent<GravityBullet>();
		gravity.speed = 5f;
		// Range 5 around the round's path down z: the enemy 3 units off it is inside, the one 9
		// units off is not.
		gravity.Range = 5f;
		gravity.swirlMaterial = Scenes.Mat("Swirl");
		GameObject pistol = Pistol(round);
		// Its damage is taken every frame.
		pistol.GetComponent<GunBase>().damage = 0.01f;
		PistolScript gun = Armory.Arm<PistolScript>(pistol, new Vector3(0f, 0f, 10f));
		HealthScript inside = Armory.Enemy(new Vector3(3f, 0f, 2f)), outside = Armory.Enemy(new Vector3(-9f, 0f, 0f));
		Armory.Pull("Trigger", 1);
		Frames(20);
		SwirlScript swirl = Camera.main.GetComponent<SwirlScript>();
		Assert.Single(swirl.swirls);
		Assert.True(swirl.swirls[0].radius > 0f && swirl.swirls[0].angle > 0f);
		// The inside enemy moved toward x 0 and lost health, so both the pull and the per-frame
		// damage reached it.
		Assert.True(inside.transform.position.x < 2.9f && inside.GetCurrentHealth() < 5f);
		Assert.Equal(5f, outside.GetCurrentHealth());
		int frames = 0;
		// Counts frames until the round leaves the gun's childBullets; the camera's SwirlScript
		// has to be gone by then.
		for (; gun.childBullets.Count > 0; frames++)
			Frames(1);
		Assert.InRange(frames, 1, 90);
		Assert.Null(Camera.main.GetComponent<SwirlScript>());
		// One fired the next frame swirls on a new effect and pulls an enemy without health too.
		Rigidbody bare = Armory.EnemyWithoutHealth(new Vector3(-2f, 0f, 2f));
		Armory.Pull("Trigger", 1);
		Frames(10);
		Assert.Single(Camera.main.GetComponent<SwirlScript>().swirls);
		// An enemy with only a Rigidbody and no HealthScript is still pulled: its x rose from -2
		// toward the path.
		Assert.True(bare.transform.position.x > -2f);
		Frames(100);
		Assert.Null(Camera.main.GetComponent<SwirlScript>());
		// After the second round ends, neither the swirl effect nor an AudioChorusFilter remains
		// on the camera.
		Assert.Null(Camera.main.GetComponent<AudioChorusFilter>());
		Assert.Empty(gun.childBullets);
		NoErrors();
	}

	[Fact]
	public void LandMineSlidesIntoAnEnemyAndHurtsTheEnemiesInRange()
	{
		GameObject mine = Round(false);
		// Unlike the other rounds here, the mine falls under gravity.
		mine.rigidbody.useGravity = true;
		Scenes.Sound(mine, "Boom");
		LandMineScript script = mine.AddComponent<LandMineScript>();
		script.range = 2;
		script.StartSpeed = 5f;
		Armory.Arm<PistolScript>(Pistol(mine), new Vector3(0f, 0f, 10f));
		// Range 2 from about where the mine strikes at z 3: the enemy at (1.5, 0, 3.5) is √(1.5² +
		// 0.5²) ≈ 1.58 away and is hurt, the one at z 8 is 5 away and is not.
		HealthScript hit = Armory.Enemy(new Vector3(0f, 0f, 3f)), beside = Armory.Enemy(new Vector3(1.5f, 0f, 3.5f));
		HealthScript away = Armory.Enemy(new Vector3(0f, 0f, 8f));
		Armory.Pull("Trigger", 1);
		Frames(60);
		Assert.Equal(new[] { 3f, 3f, 5f }, new[] { hit, beside, away }.Select(e => e.GetCurrentHealth()));
		Assert.Null(Object.FindObjectOfType(typeof(LandMineScript)));
		NoErrors();
	}

	[Fact]
	public void ReflectForSpreadTurnsOnceAtItsDistancePassesWhatHasNoHealthAndHurtsAnEnemy()
	{
		// A trigger round, so it passes the crate at z 1, which has no health, instead of stopping
		// there.
		GameObject round = Round(true);
		ReflectForSpread reflect = round.AddComponent<ReflectForSpread>();
		reflect.speed = 10f;
		reflect.RefDistance = 2f;
		// A 90° turn about y takes the velocity from (0, 0, 10) to (10, 0, 0), the value checked
		// after 12 frames.
		reflect.ReflectionAngle = new Vector3(0f, 90f, 0f);
		Armory.Arm<PistolScript>(Pistol(round), new Vector3(0f, 0f, 10f));
		Scenes.Box(Scenes.Make("Crate", null, new Vector3(0f, 0f, 1f)), Vector3.one);
		// Just past the turning point at distance 2 and 3 units along +x, the enemy lies on the
		// new heading.
		HealthScript enemy = Armory.Enemy(new Vector3(3f, 0f, 2.1f));
		Armory.Pull("Trigger", 1);
		Frames(12);
		ReflectForSpread bullet = (ReflectForSpread)Object.FindObjectOfType(typeof(ReflectForSpread));
		Assert.True(bullet.rigidbody.velocity == new Vector3(10f, 0f, 0f));
		Frames(20);
		Assert.Equal(3f, enemy.GetCurrentHealth());
		Assert.Null(Object.FindObjectOfType(typeof(ReflectForSpread)));
		NoErrors();
	}

	[Fact]
	public void RefractionSplitsAPlayerBulletIntoAFanAndLetsOthersThrough()
	{
		GameObject prism = Round(true);
		// The sphere is swapped for a unit trigger box, so rounds can enter the prism.
		Object.DestroyImmediate(prism.GetComponent<SphereCollider>());
		Scenes.Box(prism, Vector3.one).isTrigger = true;
		RefractionScript refraction = prism.AddComponent<RefractionScript>();
		refraction.NumberOfCopies = 3;
		refraction.RefractionAngle = 90f;
		refraction.StartSpeed = 5f;
		PistolScript gun = Armory.Arm<PistolScript>(Pistol(prism), new Vector3(0f, 0f, 10f));
		Armory.Pull("Trigger", 1);
		Frames(40);
		// A round without the PlayerBulletPrefab tag goes through: the prism is still there
		// afterwards.
		gun.bulletPrefab = Scenes.NormalBullet();
		Armory.Pull("Trigger", 1);
		Frames(15);
		Assert.NotNull(Object.FindObjectOfType(typeof(RefractionScript)));
		// Tagging the prefab tags the rounds fired after it; the prism splits such a round and is
		// gone three frames later.
		gun.bulletPrefab.tag = "PlayerBulletPrefab";
		Armory.Pull("Trigger", 1);
		Frames(3);
		Assert.Null(Object.FindObjectOfType(typeof(RefractionScript)));
		// With 90° and 3 copies the yaws are -45°, -15° and 15°, which Mathf.Repeat brings into
		// 0–360 as 315, 345 and 15.
		GameObject[] copies = GameObject.FindGameObjectsWithTag("PlayerBulletPrefab");
		// The fan starts at minus half the angle and steps by angle / count.
		Assert.Equal(new[] { 15, 315, 345 }, copies.Select(c => Mathf.RoundToInt(Mathf.Repeat(c.transform.eulerAngles.y, 360f))).OrderBy(y => y));
		NoErrors();
	}

	[Fact]
	public void ShockWaveStunsTheEnemiesItsRingSweepsOnceAndShowsOnTheCameraUntilItGoes()
	{
		// Built on a bare prefab, without Round's body or sphere.
		ShockWaveBulletScript wave = Engine.Prefab("ShockWave").AddComponent<ShockWaveBulletScript>();
		wave.shockwaveMaterial = Scenes.Mat("Shockwave");
		Armory.Arm<PistolScript>(Pistol(wave.gameObject), new Vector3(0f, 0f, 10f));
		EnemyMoveScript near = Armory.Enemy(new Vector3(0f, 0f, 3f)).gameObject.AddComponent<EnemyMoveScript>();
		EnemyMoveScript far = Armory.Enemy(new Vector3(0f, 0f, 9f)).gameObject.AddComponent<EnemyMoveScript>();
		Armory.Pull("Trigger", 1);
		// After 23 frames only the near enemy at z 3 is stunned; 50 frames later its stun has run
		// out and the far one at z 9 is stunned, so the ring spreads outward and reaches each
		// enemy once.
		Frames(23);
		Assert.InRange(near.StunTimer, 0.1f, 0.9f);
		Assert.True(far.StunTimer <= 0f);
		Frames(50);
		Assert.True(near.StunTimer <= 0f);
		Assert.InRange(far.StunTimer, 0.1f, 1f);
		Assert.Single(Camera.main.GetComponent<ShockwaveScript>().waves);
		int frames = 0;
		// The wave ends within 30 frames of the last check, and the camera's ShockwaveScript goes
		// with it.
		for (; Object.FindObjectOfType(typeof(ShockWaveBulletScript)) != null; frames++)
			Frames(1);
		Assert.InRange(frames, 1, 30);
		Assert.Null(Camera.main.GetComponent<ShockwaveScript>());
		// A wave fired the next frame shows on a new effect, which goes with it.
		Armory.Pull("Trigger", 1);
		// Checked with no frame run, so the new wave is on the camera as soon as the trigger is
		// pulled.
		Assert.Single(Camera.main.GetComponent<ShockwaveScript>().waves);
		Frames(100);
		Assert.Null(Camera.main.GetComponent<ShockwaveScript>());
		NoErrors();
	}

	[Fact]
	public void SoftHomingBulletFliesStraightAndHurtsWhatItHits()
	{
		GameObject round = Round(false);
		round.AddComponent<SoftHomingBulletScript>().speed = 20f;
		Armory.Arm<PistolScript>(Pistol(round), new Vector3(0f, 0f, 10f));
		// The enemy aside is one a homing round could turn toward, yet after 3 frames the velocity
		// is still exactly (0, 0, 20).
		HealthScript ahead = Armory.Enemy(new Vector3(0f, 0f, 6f)), aside = Armory.Enemy(new Vector3(2.5f, 0f, 2.5f));
		Armory.Pull("Trigger", 1);
		Frames(3);
		Assert.Equal(new Vector3(0f, 0f, 20f), ((SoftHomingBulletScript)Object.FindObjectOfType(typeof(SoftHomingBulletScript))).rigidbody.velocity);
		Frames(15);
		// Only the enemy ahead is hit, from 5 to 3.
		Assert.Equal(new[] { 3f, 5f }, new[] { ahead, aside }.Select(e => e.GetCurrentHealth()));
		Assert.Null(Object.FindObjectOfType(typeof(SoftHomingBulletScript)));
		NoErrors();
	}

	[Fact]
	public void StunBulletFliesThroughAWallAndStunsAndHurtsAnEnemy()
	{
		// A trigger round, which lets it pass the wall at z 3 and reach the enemy at z 6.
		GameObject round = Round(true);
		StunBullet stun = round.AddComponent<StunBullet>();
		stun.speed = 20f;
		stun.StunDuration = 1f;
		Armory.Arm<PistolScript>(Pistol(round), new Vector3(0f, 0f, 10f));
		Scenes.Box(Scenes.Make("Wall", null, new Vector3(0f, 0f, 3f)), new Vector3(10f, 4f, 1f));
		HealthScript enemy = Armory.Enemy(new Vector3(0f, 0f, 6f));
		EnemyMoveScript moves = enemy.gameObject.AddComponent<EnemyMoveScript>();
		Armory.Pull("Trigger", 1);
		Frames(15);
		// Between 0.9 and 1 of the 1-second stun left: the hit came within the last tenth of a
		// second of play.
		Assert.InRange(moves.StunTimer, 0.9f, 1f);
		Assert.Equal(3f, enemy.GetCurrentHealth());
		Assert.Null(Object.FindObjectOfType(typeof(StunBullet)));
		NoErrors();
	}

	[Fact]
	public void BulletsLiveTheirGunsLifetimeListedInItsChildBulletsAndWithoutAGunOneFrame()
	{
		MachineGunScript gun = Armory.Arm<MachineGunScript>(Scenes.MachineGun(), new Vector3(0f, 0f, 10f));
		Armory.Pull("Trigger", 7);
		// Two rounds are listed after the pull, the later one second.
		Assert.Equal(2, gun.childBullets.Count);
		BulletBase second = gun.childBullets[1];
		Frames(96);
		// After 96 frames the first round's lifetime is over and it has left the list; the second,
		// fired later, has not yet expired.
		Assert.Equal(new[] { second }, gun.childBullets);
		Frames(10);
		Assert.Empty(gun.childBullets);
		Assert.Empty(Object.FindObjectsOfType(typeof(NormalBulletScript)));
		// A round instantiated from the prefab with no gun firing it lasts one frame.
		Object.Instantiate(gun.bulletPrefab, Vector3.zero, Quaternion.identity);
		Frames(1);
		Assert.Empty(Object.FindObjectsOfType(typeof(NormalBulletScript)));
		NoErrors();
	}

	/// <summary>A body without gravity and a small sphere, solid or a trigger, on the Bullets layer.</summary>
	static GameObject Round(bool trigger)
	{
		GameObject b = Engine.Prefab("Round");
		// In the stub, NameToLayer adds Bullets as a new layer the first time it is asked for.
		b.layer = LayerMask.NameToLayer("Bullets");
		// Gravity off, so a round keeps the velocity it is fired with unless a script changes it.
		b.AddComponent<Rigidbody>().useGravity = false;
		SphereCollider sphere = b.AddComponent<SphereCollider>();
		sphere.radius = 0.15f;
		sphere.isTrigger = trigger;
		return b;
	}

	/// <summary>The pistol of Scenes firing this bullet.</summary>
	static GameObject Pistol(GameObject bullet)
	{
		GameObject pistol = Scenes.Pistol();
		// Set on the pistol's GunBase, so each round it fires is an instance of this prefab.
		pistol.GetComponent<GunBase>().bulletPrefab = bullet;
		return pistol;
	}

	/// <summary>Aims at a point, waits out the pistol's reload and fires once.</summary>
	static void Shoot(Vector3 at)
	{
		// The aim goes through the mouse: the world point becomes the pixel where Camera.main
		// shows it.
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(at));
		Frames(15);
		Armory.Pull("Trigger", 1);
		Frames(15);
	}
}
