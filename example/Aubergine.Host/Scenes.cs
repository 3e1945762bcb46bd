// The example host: the game's scenes, built in code as the engine would load them. Art is blank
// placeholders: names, transforms, colliders, and a material, clip or texture where a script reads one.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>The scene loader: Engine.SceneLoader = Scenes.Load, so Application.LoadLevel works.</summary>
	public static void Load(string name)
	{
		// Load runs inside Engine.BuildScene through LoadScene, so every object these methods
		// build awakes only once the whole scene exists. An unknown name throws out to whoever
		// called LoadScene, and by then Application.loadedLevelName already holds that unknown
		// name.
		switch (name) {
			case "TitleScene": TitleScene(); break;
			case "IntegratedLevel": IntegratedLevel(); break;
			case "WinLevel": WinLevel(); break;
			case "FakeTitleScene": FakeTitleScene(); break;
			case "TerrainEditor": TerrainEditor(); break;
			case "NoisePictures": NoisePictures(); break;
			default: throw new System.ArgumentException("No scene named " + name);
		}
	}

	// ---- placeholders ----

	public static AudioClip Clip(string name) { return AudioClip.Create(name, 22050, 1, 44100, false); }

	/// <summary>
	/// Each call makes a new 2 by 2 texture, so equal names give distinct objects; the host names
	/// the PNG file of each texture drawn through GUI after this name.
	/// </summary>
	public static Texture2D Tex(string name)
	{
		Texture2D t = new Texture2D(2, 2);
		t.name = name;
		return t;
	}

	public static Material Mat(string name)
	{
		// Each call gives a fresh material, so a property set on one object's material, as Player
		// does with _Displacement, reaches no other object.
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	public static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// With a null parent, localPosition is a world position; with a parent, it is set after
		// parenting, so it is relative to that parent.
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>A mesh and a renderer with its own placeholder material.</summary>
	public static MeshRenderer Shape(GameObject go)
	{
		go.AddComponent<MeshFilter>();
		// The renderer is returned so a caller can switch it off, as the menu highlights and the
		// goal arrow do. The MeshFilter is left without a mesh.
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Mat(go.name);
		return r;
	}

	public static BoxCollider Box(GameObject go, Vector3 size)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		// Only the size is set; the box stays centred on the object unless the caller moves its
		// center, as Goal does.
		b.size = size;
		return b;
	}

	public static AudioSource Sound(GameObject go, string clip)
	{
		AudioSource a = go.AddComponent<AudioSource>();
		// Clip makes 22050 samples at 44100 Hz, so every placeholder sound lasts 0.5 s, which is
		// how long the stub AudioSource reports isPlaying after Play.
		a.clip = Clip(clip);
		return a;
	}

	public static Camera MainCamera(GameObject go, bool orthographic)
	{
		// The MainCamera tag is what makes this the main camera. Both orthographicSize and
		// fieldOfView are set so the orthographic flag alone picks the view. Each such camera also
		// carries an AudioListener.
		go.tag = "MainCamera";
		Camera c = go.AddComponent<Camera>();
		c.orthographic = orthographic;
		c.orthographicSize = 5f;
		c.fieldOfView = 60f;
		go.AddComponent<AudioListener>();
		return c;
	}

	// ---- TitleScene ----

	public static void TitleScene()
	{
		GameObject click = Make("MenuClick", null, Vector3.zero);
		click.tag = "GUIOnly";
		// The click sound has playOnAwake turned off, so it stays silent until a script plays it.
		Sound(click, "Click").playOnAwake = false;
		click.AddComponent<MenuClicker>();

		GameObject splash = Make("Splash", null, Vector3.zero);
		// SplashScreenLogic gets a blank texture; if it is drawn through GUI, the host saves it as
		// SplashLogo.png.
		splash.AddComponent<SplashScreenLogic>().MirerelLogoTexture = Tex("SplashLogo");

		// An orthographic camera looking down on the menu, where CameraWaggle holds it.
		GameObject cam = Make("Main Camera", null, new Vector3(0f, 7.028724f, 20f));
		// Turned 90 degrees about x, the camera looks straight down with world +z as screen up.
		// With orthographicSize 5 it sees z from 15 to 25, the band where the menu words lie at z
		// 22, 18 and 15.
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		MainCamera(cam, true);
		cam.AddComponent<MenuCameraAnimationScript>().size = 5f;
		cam.AddComponent<SmoothCameraTransition>();
		cam.AddComponent<CameraWaggle>();

		// EMBARK and GUNS sit on the camera's centre line x = 0, 4 units apart, at y 0 below the
		// camera.
		GameObject embark = MenuItem("EMBARK", new Vector3(0f, 0f, 22f));
		embark.AddComponent<EmbarkClick>();
		GameObject guns = MenuItem("GUNS", new Vector3(0f, 0f, 18f));
		// The GUNS item is the only object in its own EncloseClick list.
		guns.AddComponent<EncloseClick>().objects = new List<GameObject> { guns };

		// The root menu is the title camera: while it is off no camera is the main one, so no menu
		// word is hovered or clicked. The pages start off; their back button turns them off and it on.
		Behaviour rootMenu = cam.camera;
		// cam.camera is the Camera component that MainCamera added, held as a Behaviour so the
		// pages and their menu words only flip its enabled flag.
		CreditsScript credits = Make("Credits", null, Vector3.zero).AddComponent<CreditsScript>();
		credits.MenuGUISkin = new GUISkin();
		credits.MenuButton = Tex("MenuButton");
		credits.rootMenu = rootMenu;
		// The page is disabled while the scene is still being built. BuildScene then calls its
		// Awake but not OnEnable, and the engine runs no Start or Update for it until something
		// enables it, which calls OnEnable.
		credits.enabled = false;
		HowToPlayScript howTo = Make("HowToPlay", null, Vector3.zero).AddComponent<HowToPlayScript>();
		howTo.MenuGUISkin = new GUISkin();
		howTo.MenuButton = Tex("MenuButton");
		howTo.rootMenu = rootMenu;
		howTo.enabled = false;
		// Their menu words, side by side under GUNS, turn a page on and the root menu off.
		PageClick openHowTo = MenuItem("HOW TO PLAY", new Vector3(-3.5f, 0f, 15f)).AddComponent<PageClick>();
		// At x -3.5 and 3.5, the two 6-wide boxes cover x -6.5 to -0.5 and 0.5 to 6.5, leaving a
		// 1-unit gap between the words at z 15.
		openHowTo.page = howTo;
		openHowTo.rootMenu = rootMenu;
		PageClick openCredits = MenuItem("CREDITS", new Vector3(3.5f, 0f, 15f)).AddComponent<PageClick>();
		openCredits.page = credits;
		openCredits.rootMenu = rootMenu;
	}

	/// <summary>A menu word on the ground: a collider to hover and click, a highlight as first child.</summary>
	public static GameObject MenuItem(string name, Vector3 position)
	{
		// Items stand at the world root. The box is 6 wide in x, 0.5 high and 2 deep in z, lying
		// flat under the downward-looking title camera.
		GameObject item = Make(name, null, position);
		Shape(item);
		Box(item, new Vector3(6f, 0.5f, 2f));
		// The item's own AudioSource gets a Select clip but waits to be played. SelectScript gets
		// separate Select and MenuClick clips of its own.
		Sound(item, "Select").playOnAwake = false;
		SelectScript select = item.AddComponent<SelectScript>();
		select.tweenColor = Color.yellow;
		select.selectClip = Clip("Select");
		select.clickClip = Clip("MenuClick");
		// The highlight child sits on the item's centre with its own material and starts with its
		// renderer off.
		Shape(Make(name + " Highlight", item.transform, Vector3.zero)).enabled = false;
		return item;
	}

	// ---- IntegratedLevel ----

	public static void IntegratedLevel()
	{
		// The ground the player stands on, and walls around the city (the laser's beam stops at walls).
		Box(Make("Ground", null, new Vector3(40f, -0.5f, 40f)), new Vector3(200f, 1f, 200f));
		// The ground's top face is at y 0 (centre -0.5, 1 thick), and it spans x and z from -60 to
		// 140. The four walls, 10 high from y 0 and 1 thick, close the square from -15 to 95 on
		// both axes. Each wall is 130 long, running from -25 to 105, so the walls overlap at the
		// corners.
		int walls = LayerMask.NameToLayer("Walls");
		Box(Make("Wall", null, new Vector3(40f, 5f, -15f)), new Vector3(130f, 10f, 1f)).gameObject.layer = walls;
		Box(Make("Wall", null, new Vector3(40f, 5f, 95f)), new Vector3(130f, 10f, 1f)).gameObject.layer = walls;
		Box(Make("Wall", null, new Vector3(-15f, 5f, 40f)), new Vector3(1f, 10f, 130f)).gameObject.layer = walls;
		Box(Make("Wall", null, new Vector3(95f, 5f, 40f)), new Vector3(1f, 10f, 130f)).gameObject.layer = walls;

		// CityManager carries the level's managers. The goal, player, spawner and enemy objects
		// handed to them are prefabs, templates whose scripts do not run until they are cloned.
		GameObject city = Make("CityManager", null, Vector3.zero);
		city.tag = "CityManager";
		city.AddComponent<RoadSystem>();
		city.AddComponent<CityGraphManagerScript>();
		city.AddComponent<PlaceSpawnGoalScript>().goalPrefab = Goal();
		city.AddComponent<CreatePlayerScript>().playerPrefab = Player();
		SpawnTriggerManager spawns = city.AddComponent<SpawnTriggerManager>();
		spawns.spawnPointSaturation = 0.02f;
		spawns.baseSpawnRadius = 10f;
		spawns.spawnRadiusVariance = 2f;
		spawns.minPlayerStartDistance = 40f;
		spawns.spawnerPrefab = SpawnTrigger();
		// The spawner parent is a plain scene object, unlike the prefabs given in the other
		// fields.
		spawns.spawnerParent = Make("SpawnTriggers", null, Vector3.zero);
		// Each call builds a new prefab, so the three enemy types share no components or
		// materials.
		spawns.enemyTypes = new List<GameObject> { EnemySwarm(), Enemy(), GunUsingEnemy() };

		Shape(Make("Reticule", null, Vector3.zero));
		// GunDropper builds its own scene object and gun prefabs; the DropGuns it returns is not
		// needed here.
		GunDropper();
		// The HUD texts stand still before a HUD camera of their own, where GUIPolish eases them.
		GameObject hud = Make("HUD Camera", null, new Vector3(0f, -100f, 0f));
		// The HUD camera has no MainCamera tag and no AudioListener. At y -100, it and its texts
		// are far below the ground.
		hud.AddComponent<Camera>();
		// The texts are children of the HUD camera, so Gun Text sits at world (-6, -103, 12) and
		// Health Text one unit below it. The host finds and prints both by name.
		HudText("Gun Text", hud.transform, new Vector3(-6f, -3f, 12f));
		HudText("Health Text", hud.transform, new Vector3(-6f, -4f, 12f));

		GameObject lose = LoseAndWinScreen("LoseScreen");
		// The lose screen is inactive when BuildScene wakes the scene, so TryAwake skips its
		// scripts and WakeSounds its sounds; they wake only when something activates it through
		// GameState's dieObject.
		lose.SetActive(false);
		GameObject state = Make("GameState", null, Vector3.zero);
		state.AddComponent<GameState>().dieObject = lose;
		state.AddComponent<PauseLogic>();
	}

	/// <summary>
	/// The player. Its camera rides with it: CameraPoint holds the main camera, which holds the goal
	/// arrow (its renderer off until ArrowScript shows it).
	/// </summary>
	public static GameObject Player()
	{
		GameObject p = Engine.Prefab("Player");
		p.tag = "Player";
		// The player is a prefab handed to CreatePlayerScript, so its scripts run only on a clone.
		p.layer = LayerMask.NameToLayer("Player");
		// The project's layer collision matrix: shots pass through their own side and each other,
		// and enemies through gun drops.
		int bullets = LayerMask.NameToLayer("Bullets"), enemies = LayerMask.NameToLayer("Enemies");
		// These calls change the global layer collision settings when the player prefab is built,
		// that is, while IntegratedLevel is being built, not when the player is created.
		Physics.IgnoreLayerCollision(p.layer, bullets);
		Physics.IgnoreLayerCollision(bullets, bullets);
		Physics.IgnoreLayerCollision(enemies, LayerMask.NameToLayer("EnemyBullets"));
		Physics.IgnoreLayerCollision(enemies, LayerMask.NameToLayer("GunDrop"));
		// _Displacement is set only on the player's own material, since Shape gives each object a
		// new one.
		Shape(p).sharedMaterial.SetFloat("_Displacement", 0.1f);
		p.AddComponent<Rigidbody>();
		p.AddComponent<CapsuleCollider>();
		p.AddComponent<CustomCharacterController>().hitSound = Clip("Hit");
		SprintScript sprint = p.AddComponent<SprintScript>();
		sprint.SprintMultiplier = 2f;
		sprint.SprintLength = 1f;
		sprint.SprintCooldown = 2f;
		// Starting health 10 is the figure the host prints after the player's current health.
		p.AddComponent<HealthScript>().startingHealth = 10;
		p.AddComponent<AimScript>();
		p.AddComponent<PlayerWeapon>().equipSound = Clip("Equip");
		p.AddComponent<PlayerSubweapon>().equipSound = Clip("Equip");
		p.AddComponent<CurrentGunUI>();
		p.AddComponent<GUIPolish>();
		p.AddComponent<DamageCameraShakeScript>();
		p.AddComponent<ArrowScript>();
		p.AddComponent<TrailRenderer>().time = 0.5f;
		// Looping footsteps, silent until the grounded player walks.
		AudioSource steps = Sound(p, "Footsteps");
		// playOnAwake stays on and a clip is set, so the loop starts as soon as the player's clone
		// awakes, at volume 0. Raising the volume is what makes the footsteps heard.
		steps.loop = true;
		steps.volume = 0f;
		p.AddComponent<AudioListener>();

		// CameraPoint is 20 above and 12 behind the player. LookRotation(-offset) turns it back
		// toward the player, about 59 degrees below the horizontal (atan of 20/12).
		Vector3 offset = new Vector3(0f, 20f, -12f);
		GameObject point = Make("CameraPoint", p.transform, offset);
		point.transform.localRotation = Quaternion.LookRotation(-offset);
		GameObject cam = Make("Main Camera", point.transform, Vector3.zero);
		// The camera takes CameraPoint's view unchanged.
		cam.transform.localRotation = Quaternion.identity;
		MainCamera(cam, false);
		// The arrow is 12 units ahead of the camera and 3.5 above its centre line.
		Shape(Make("Arrow", cam.transform, new Vector3(0f, 3.5f, 12f))).enabled = false;
		return p;
	}

	static void HudText(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Make(name, parent, localPosition);
		go.AddComponent<TextMesh>();
		// The TextMesh's MeshRenderer starts disabled.
		go.AddComponent<MeshRenderer>().enabled = false;
	}

	public static GameObject Goal()
	{
		GameObject g = Engine.Prefab("Goal");
		g.tag = "Goal";
		Shape(g);
		BoxCollider box = Box(g, new Vector3(3f, 2f, 3f));
		// The 3 by 2 by 3 trigger is raised by 1, so it spans y 0 to 2 above the goal's origin
		// instead of sinking half below it.
		box.center = new Vector3(0f, 1f, 0f);
		box.isTrigger = true;
		g.AddComponent<GoalScript>();
		return g;
	}

	public static GameObject SpawnTrigger()
	{
		GameObject t = Engine.Prefab("SpawnTrigger");
		Sound(t, "Wave").playOnAwake = false;
		IntegratedSpawnTrigger trigger = t.AddComponent<IntegratedSpawnTrigger>();
		trigger.spawnStaggerTime = 0.5f;
		trigger.enemyAggroSound = Clip("Aggro");
		return t;
	}

	/// <summary>
	/// Swarm enemies have 2 health at scale 0.6, and plain enemies 5 at full scale. Both are tagged
	/// Enemy, while GunUsingEnemy is tagged GunEnemy; the host counts both tags as enemies.
	/// </summary>
	public static GameObject EnemySwarm() { return EnemyPrefab("EnemySwarm", "Enemy", 2, 0.6f); }
	public static GameObject Enemy() { return EnemyPrefab("Enemy", "Enemy", 5, 1f); }

	public static GameObject GunUsingEnemy()
	{
		GameObject e = EnemyPrefab("GunUsingEnemy", "GunEnemy", 5, 1f);
		e.AddComponent<GunUserMovementScript>();
		return e;
	}

	static GameObject EnemyPrefab(string name, string tag, int health, float size)
	{
		GameObject e = Engine.Prefab(name);
		e.tag = tag;
		// Every enemy is on the Enemies layer, which Player() sets to pass through the
		// EnemyBullets and GunDrop layers.
		e.layer = LayerMask.NameToLayer("Enemies");
		e.transform.localScale = Vector3.one * size;
		Shape(e);
		// freezeRotation keeps physics from turning the enemy's body, so the capsule stays
		// upright.
		e.AddComponent<Rigidbody>().freezeRotation = true;
		e.AddComponent<CapsuleCollider>();
		e.AddComponent<HealthScript>().startingHealth = health;
		DummyEnemyScript dummy = e.AddComponent<DummyEnemyScript>();
		dummy.dieSound = Clip("Die");
		dummy.dissolveMaterial = Mat("Dissolve");
		e.AddComponent<ParticleSystem>();
		// This AudioSource has no clip, so waking it plays nothing until a script gives it one.
		e.AddComponent<AudioSource>();
		return e;
	}

	/// <summary>The Gun Dropper, with every gun the game has; CreatePlayerScript puts it above the player.</summary>
	public static DropGuns GunDropper()
	{
		DropGuns d = Make("Gun Dropper", null, Vector3.zero).AddComponent<DropGuns>();
		d.MinRange = 4;
		d.MaxRange = 9;
		d.Interval = 10f;
		d.MainGunProbability = 0.7f;
		d.drop = GunDropPrefab();
		// Every gun method builds fresh prefabs, so MachineGun and Pistol each get their own
		// NormalBullet prefab.
		d.mainGunPrefabs = new List<GameObject> { MachineGun(), Pistol(), SpreadGun(), LaserGun(), LightningGun() };
		// Spin Gun and Puppy Gun, the sub guns, are also the two whose methods set subweapon.
		d.subGunPrefabs = new List<GameObject> { SpinGun(), PuppyGun() };
		return d;
	}

	public static GameObject GunDropPrefab()
	{
		GameObject g = Engine.Prefab("GunDrop");
		g.tag = "GunDrop";
		g.layer = LayerMask.NameToLayer("GunDrop");
		Shape(g);
		g.AddComponent<Rigidbody>();
		g.AddComponent<BoxCollider>();
		g.AddComponent<GunDrop>();
		return g;
	}

	// ---- guns and bullets ----

	static T Gun<T>(string name, string gunName, GameObject bullet, int ammo, float damage, float lifetime) where T : GunBase
	{
		// Each gun is a prefab holding its GunBase settings, four sound prefabs and a muzzle-flash
		// prefab of its own. None of these is a child of the gun; they are separate templates that
		// it references by field.
		GameObject g = Engine.Prefab(name);
		T gun = g.AddComponent<T>();
		gun.gunName = gunName;
		gun.bulletPrefab = bullet;
		gun.ammo = ammo;
		gun.damage = damage;
		gun.bulletLifetime = lifetime;
		GunSounds sounds = g.AddComponent<GunSounds>();
		// Sound prefabs are named after the gun and the event, for example "MachineGun Hold". Only
		// the hold sound loops, and none plays on awake.
		sounds.onPress = SoundPrefab(name + " Press", false);
		sounds.onHold = SoundPrefab(name + " Hold", true);
		sounds.onRelease = SoundPrefab(name + " Release", false);
		sounds.onEmpty = SoundPrefab(name + " Empty", false);
		GameObject flash = Engine.Prefab("MuzzleFlash");
		flash.AddComponent<ParticleSystem>();
		g.AddComponent<MuzzleFlashLogic>().MuzzleFlash = flash;
		return gun;
	}

	static AudioSource SoundPrefab(string name, bool loop)
	{
		// The sound's object and its clip share the same name.
		AudioSource a = Sound(Engine.Prefab(name), name);
		a.loop = loop;
		a.playOnAwake = false;
		return a;
	}

	/// <summary>
	/// The numbers after the bullet are ammo, damage and bullet lifetime: the machine gun gets 100
	/// rounds of 1 damage whose bullets last 2 s.
	/// </summary>
	public static GameObject MachineGun() { return Gun<MachineGunScript>("MachineGun", "Machine Gun", NormalBullet(), 100, 1f, 2f).gameObject; }

	public static GameObject Pistol()
	{
		// The pistol has 20 rounds of 2 damage and a rateOfFire of 0.3.
		PistolScript gun = Gun<PistolScript>("Pistol", "Pistol", NormalBullet(), 20, 2f, 2f);
		gun.rateOfFire = 0.3f;
		return gun.gameObject;
	}

	public static GameObject SpreadGun()
	{
		SpreadGunScript gun = Gun<SpreadGunScript>("SpreadGun", "Spread Gun", SpreadBullet(), 20, 2f, 0.5f);
		gun.SpreadAngle = 30f;
		// It sends no OnRelease, so a hold sound would never stop.
		gun.GetComponent<GunSounds>().onHold = null;
		return gun.gameObject;
	}

	public static GameObject LaserGun() { return Gun<LaserGunScript>("LaserGun", "Laser", LaserBullet(), 50, 5f, 1f).gameObject; }
	public static GameObject LightningGun() { return Gun<LightningGunScript>("LightningGun", "Lightning", ChainLightning(), 50, 3f, 60f).gameObject; }

	public static GameObject SpinGun()
	{
		SpinGunScript gun = Gun<SpinGunScript>("SpinGun", "Spin Gun", SpinBullet(), 40, 1f, 4f);
		gun.subweapon = true;
		return gun.gameObject;
	}

	public static GameObject PuppyGun()
	{
		PuppyGunScript gun = Gun<PuppyGunScript>("PuppyGun", "Puppy Gun", PuppyBullet(), 10, 2f, 20f);
		gun.subweapon = true;
		gun.ambientSounds = new List<AudioClip> { Clip("Yip"), Clip("Pant") };
		gun.spawnSounds = new List<AudioClip> { Clip("Bark") };
		gun.soloAttackSounds = new List<AudioClip> { Clip("Growl") };
		gun.groupAttackSounds = new List<AudioClip> { Clip("Snarl") };
		gun.ambientInterval = new Vector2(2f, 4f);
		gun.attackInterval = new Vector2(1f, 2f);
		// The puppy gun gets a clipless AudioSource, which stays silent when woken.
		gun.gameObject.AddComponent<AudioSource>();
		return gun.gameObject;
	}

	static GameObject Bullet(string name)
	{
		GameObject b = Engine.Prefab(name);
		// Every bullet prefab is on the Bullets layer, which Player() sets to pass through the
		// player's layer and through other bullets.
		b.layer = LayerMask.NameToLayer("Bullets");
		return b;
	}

	/// <summary>A bullet that flies: a body without gravity and a small sphere.</summary>
	static GameObject Projectile(string name)
	{
		GameObject b = Bullet(name);
		b.transform.localScale = Vector3.one * 0.3f;
		Shape(b);
		// Flying bullets are spheres at scale 0.3 that ignore gravity; PuppyBullet turns gravity
		// back on for its own.
		b.AddComponent<Rigidbody>().useGravity = false;
		b.AddComponent<SphereCollider>();
		return b;
	}

	static LineRenderer Line(GameObject b)
	{
		LineRenderer line = b.AddComponent<LineRenderer>();
		line.sharedMaterial = Mat(b.name);
		// Each line bullet gets a material of its own, tinted white.
		line.sharedMaterial.SetColor("_TintColor", Color.white);
		return line;
	}

	public static GameObject NormalBullet()
	{
		GameObject b = Projectile("Bullet");
		b.AddComponent<NormalBulletScript>().speed = 40f;
		return b;
	}

	public static GameObject SpreadBullet()
	{
		GameObject b = Bullet("SpreadBullet");
		Line(b);
		b.AddComponent<SpreadBulletScript>();
		return b;
	}

	public static GameObject LaserBullet()
	{
		GameObject b = Bullet("LaserGunBullet");
		Line(b);
		// The laser's box is a trigger of default size.
		b.AddComponent<BoxCollider>().isTrigger = true;
		b.AddComponent<LaserScript>();
		return b;
	}

	public static GameObject ChainLightning()
	{
		GameObject b = Bullet("ChainLightning");
		Line(b);
		b.AddComponent<ChainLightningScript>();
		return b;
	}

	public static GameObject SpinBullet()
	{
		GameObject b = Projectile("SpinningBullet");
		b.AddComponent<SpinBulletScript>().speed = 20f;
		return b;
	}

	public static GameObject PuppyBullet()
	{
		GameObject b = Projectile("PuppyBullet");
		b.GetComponent<Rigidbody>().useGravity = true;
		b.AddComponent<TrailRenderer>().time = 0.3f;
		b.AddComponent<PuppyBulletScript>();
		return b;
	}

	// ---- WinLevel, FakeTitleScene ----

	/// <summary>The lose or win screen: a background and a button back to the title.</summary>
	public static GameObject LoseAndWinScreen(string name)
	{
		// Position (0.5, 0.5) puts the GUITexture at the centre of the screen, since GUITexture
		// positions are in viewport units.
		GameObject screen = Make(name, null, new Vector3(0.5f, 0.5f, 0f));
		GUITexture background = screen.AddComponent<GUITexture>();
		background.texture = Tex(name + "Background");
		LoseAndWinScript script = screen.AddComponent<LoseAndWinScript>();
		script.MenuGUISkin = new GUISkin();
		script.MenuButton = Tex("MenuButton");
		script.BackgroundTexture = background;
		return screen;
	}

	public static void WinLevel()
	{
		// The win level has just a camera 10 units back and the win screen, which is active at
		// once, unlike the lose screen in IntegratedLevel.
		MainCamera(Make("Main Camera", null, new Vector3(0f, 0f, -10f)), false);
		LoseAndWinScreen("WinScreen");
	}

	/// <summary>The title again, still: a key plays the explosion movie, which leads on to TitleScene.</summary>
	public static void FakeTitleScene()
	{
		// This camera has the same position, rotation and orthographic view as TitleScene's
		// camera.
		GameObject cam = Make("Main Camera", null, new Vector3(0f, 7.028724f, 20f));
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		MainCamera(cam, true);

		GameObject music = Make("Music", null, Vector3.zero);
		// The music loops, and with playOnAwake left on it plays from scene load; ExplosionMovie
		// holds it as poeticMusic.
		Sound(music, "PoeticMusic").loop = true;

		// The black plane lies 1 above y 0, about 6 units below the camera. AnimateColorScript
		// starts it fully transparent black.
		GameObject black = Make("BlackPlane", null, new Vector3(0f, 1f, 20f));
		Shape(black);
		black.AddComponent<Animation>();
		black.AddComponent<AnimateColorScript>().color = new Color(0f, 0f, 0f, 0f);

		// The movie faces the camera at the screen's centre; it goes along to the next scene's camera.
		GameObject movie = Make("ExplosionMovie", cam.transform, new Vector3(0f, 0f, 5f));
		MovieTexture clip = new MovieTexture(640, 360, 4f);
		clip.name = "Explosion";
		// The movie texture is set as the main texture of the movie plane's own material.
		Shape(movie).sharedMaterial.mainTexture = clip;
		// The explosion sound waits to be played.
		Sound(movie, "Explosion").playOnAwake = false;
		ExplosionMovie explosion = movie.AddComponent<ExplosionMovie>();
		explosion.blackPlane = black;
		explosion.poeticMusic = music.GetComponent<AudioSource>();
	}

	// ---- TerrainEditor, NoisePictures ----

	public static void TerrainEditor()
	{
		GameObject terrain = Make("Terrain", null, Vector3.zero);
		DiamondSquare map = terrain.AddComponent<DiamondSquare>();
		map.sizePower = 6;
		map.randomSeed = 1;
		terrain.AddComponent<TerrainGenerator>();
		Shape(terrain);
		terrain.AddComponent<MeshCollider>();

		// The brush follows the mouse over the terrain, so it is an object of its own.
		GameObject brush = Make("Brush", null, Vector3.zero);
		TerrainBrush paint = brush.AddComponent<TerrainBrush>();
		// The brush reaches the terrain through its TerrainGenerator, and both camera scripts
		// reach the brush through paint.
		paint.terrain = terrain.GetComponent<TerrainGenerator>();
		brush.AddComponent<BrushMenu>().menuContent = new GUIContent("Terrain");

		GameObject cam = Make("Main Camera", null, Vector3.zero);
		// The camera stands at the origin, tilted 45 degrees down.
		cam.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
		MainCamera(cam, false);
		cam.AddComponent<BrushCamera>().brush = paint;
		cam.AddComponent<BrushRender>().brush = paint;

		// PassedObjectScript gets the terrain object itself, not one of its components.
		Make("PassedObjects", null, Vector3.zero).AddComponent<PassedObjectScript>().terrain = terrain;
	}

	public static void NoisePictures()
	{
		// Each picture script sits on an object of its own at the origin, in front of a single
		// camera 10 units back.
		MainCamera(Make("Main Camera", null, new Vector3(0f, 0f, -10f)), false);
		Make("Granite", null, Vector3.zero).AddComponent<TextureGranite>();
		Make("Terrain", null, Vector3.zero).AddComponent<Tutorial5>();
		Make("Turbulent Terrain", null, Vector3.zero).AddComponent<Tutorial6>();
		Make("Planet", null, Vector3.zero).AddComponent<Tutorial8>();
	}
}
