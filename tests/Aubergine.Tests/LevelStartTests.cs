using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The integrated level once the player stands: gun drops, pickup and the HUD.</summary>
public class LevelStartTests : Play
{
	/// <summary>The level after its first frame, when the city is built and the player made.</summary>
	static GameObject Player()
	{
		Engine.LoadScene("IntegratedLevel");
		Frames(1);
		return GameObject.FindWithTag("Player");
	}

	static float Flat(Vector3 v)
	{
		return new Vector2(v.x, v.z).magnitude;
	}

	[Fact]
	public void GunDropsFallNearThePlayerExpireAndEquipOnTouch()
	{
		GameObject player = Player();
		DropGuns dropper = GameObject.Find("Gun Dropper").GetComponent<DropGuns>();
		Frames(1);
		GameObject first = GameObject.FindWithTag("GunDrop");
		Assert.InRange(Flat(first.transform.position - player.transform.position), 3.999f, 8.001f);
		GameObject gun = first.GetComponent<GunDrop>().gun;
		Assert.True(dropper.mainGunPrefabs.Contains(gun) || dropper.subGunPrefabs.Contains(gun));

		// Half formed after a second, falling since 0.3 s; gone after ten, when the next one drops.
		Frames(50);
		Assert.Equal(0.15f, first.renderer.material.color.a, 2);
		Assert.True(first.transform.position.y < 19f);
		Frames(455);
		Assert.True(first == null);
		GameObject second = GameObject.FindWithTag("GunDrop");
		gun = second.GetComponent<GunDrop>().gun;

		second.transform.position = player.transform.position;
		Frames(2);
		Assert.True(second == null);
		GunOwner slot = gun.GetComponent<GunBase>().subweapon ? (GunOwner)player.GetComponent<PlayerSubweapon>() : player.GetComponent<PlayerWeapon>();
		Assert.Equal(gun.name + "(Clone)", slot.gun.name);
		Assert.Same(player.transform, slot.gun.transform.parent);
		Assert.Same(slot, slot.gun.GetComponent<GunBase>().owner);
		NoErrors();
	}

	[Fact]
	public void DropsCircleTheLeadPointAndNeverRepeatAGun()
	{
		GameObject player = Player();
		DropGuns dropper = GameObject.Find("Gun Dropper").GetComponent<DropGuns>();
		dropper.Interval = 0.02f;
		// Falling sideways: the centre leads by CenterOffset along x only.
		player.rigidbody.velocity = new Vector3(3f, 0f, 0f);
		GameObject last = null;
		for (int i = 0; i < 16; i++) {
			dropper.MainGunProbability = i < 10 ? 1f : 0f;
			Frames(1);
			GameObject drop = GameObject.FindGameObjectsWithTag("GunDrop").Last();
			Vector3 off = drop.transform.position - dropper.transform.position - Vector3.right;
			Assert.Equal(0f, off.y, 3);
			Assert.InRange(off.magnitude, 3.999f, 8.001f);
			Assert.Equal(Mathf.RoundToInt(off.magnitude), off.magnitude, 3);
			GameObject gun = drop.GetComponent<GunDrop>().gun;
			Assert.Contains(gun, i < 10 ? dropper.mainGunPrefabs : dropper.subGunPrefabs);
			Assert.NotSame(last, gun);
			// Started in the frame that made it, the drop is still unformed: no alpha yet.
			Color hue = i < 10 ? Color.magenta : Color.green;
			hue.a = 0f;
			Assert.Equal(hue, drop.renderer.material.color);
			last = gun;
		}
		NoErrors();
	}

	[Fact]
	public void HudShowsBothGunsAndHealthAndSlidesIn()
	{
		// The rest position is read before the first frame, whose new player shifts the text.
		Engine.LoadScene("IntegratedLevel");
		TextMesh gunText = GameObject.Find("Gun Text").GetComponent<TextMesh>();
		TextMesh healthText = GameObject.Find("Health Text").GetComponent<TextMesh>();
		Vector3 rest = gunText.transform.position;
		Frames(2);
		GameObject player = GameObject.FindWithTag("Player");
		// Each slot hands a gun of the other kind over to its partner.
		player.GetComponent<PlayerSubweapon>().EquipWeapon(Scenes.MachineGun());
		player.GetComponent<PlayerWeapon>().EquipWeapon(Scenes.SpinGun());
		Frames(1);
		Assert.True(gunText.renderer.enabled && healthText.renderer.enabled);
		Assert.Equal("Machine Gun 100 Spin Gun 40 ", gunText.text);
		Assert.Equal("Health: 10/10", healthText.text);
		Assert.InRange(gunText.transform.position.x - rest.x, 15f, 20f);
		Assert.InRange(gunText.transform.localScale.x, 1.8f, 2f);

		Frames(100);
		Assert.Equal(rest.x, gunText.transform.position.x, 1);
		Assert.Equal(1f, gunText.transform.localScale.x, 2);
		Assert.Equal(1f, healthText.transform.localScale.y, 2);
		// A new main gun replaces the old one; damage shows as current/starting.
		player.GetComponent<PlayerWeapon>().EquipWeapon(Scenes.Pistol());
		player.GetComponent<HealthScript>().TakeDamage(3f);
		Frames(1);
		Assert.Equal("Pistol 20 Spin Gun 40 ", gunText.text);
		Assert.Equal("Health: 7/10", healthText.text);
		Assert.Null(GameObject.Find("MachineGun(Clone)"));
		NoErrors();
	}

	[Fact]
	public void GunTextDipsOnSwitchAndShakesAndPulsesOnFire()
	{
		Engine.LoadScene("IntegratedLevel");
		Transform text = GameObject.Find("Gun Text").transform;
		Vector3 rest = text.position;
		Frames(2);
		GameObject player = GameObject.FindWithTag("Player");
		player.GetComponent<PlayerWeapon>().EquipWeapon(Scenes.MachineGun());
		Frames(100);
		player.SendMessage("SwitchedGuns");
		Frames(1);
		Assert.True(text.position.y < rest.y - 1f);
		Frames(30);
		Assert.Equal(rest.y, text.position.y, 3);

		float displacement = player.renderer.material.GetFloat("_Displacement");
		Input.SetButton("Trigger", true);
		Frames(2);
		Assert.Equal(displacement + 0.2f, player.renderer.material.GetFloat("_Displacement"), 3);
		Vector3 shake = text.position - rest;
		Assert.True(shake.x != 0f && Mathf.Abs(shake.x) <= 0.15f && Mathf.Abs(shake.y) <= 0.15f, shake.ToString());
		Input.SetButton("Trigger", false);
		Frames(30);
		Assert.Equal(displacement, player.renderer.material.GetFloat("_Displacement"), 3);
		NoErrors();
	}
}
