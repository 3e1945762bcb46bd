/*
 * Plays the title scene's menus frame by frame and checks what they draw, move, play or load: the
 * splash fade, the hover pulse on menu words, clicks that frame the camera or load the level, the
 * credits and how-to-play pages, the explosion movie's fade into the title, the camera waggle and
 * layout, and the popup list. Each test loads or builds a scene, sets the mouse and keys through
 * Input, and advances time at 0.02 s a frame. It then reads back GUI.drawn records, transforms,
 * property-block tints and audio state, and ends with NoErrors so a script exception fails it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The title and its menus: splash, menu items, pages, the explosion movie, camera and layout.</summary>
public class MenuTests : Play
{
	/// <summary>Drives Popup.List from OnGUI as a menu would.</summary>
	class PopupHost : MonoBehaviour
	{
		/// <summary>
		/// Popup.List opens and closes the list through show by ref; done is OR-ed in each frame,
		/// so once any frame returns true it stays true for the test to read.
		/// </summary>
		public bool show, done;
		/// <summary>
		/// -1 means no row is picked yet; Popup.List writes the picked row index back through the
		/// ref.
		/// </summary>
		public int entry = -1;

		void OnGUI()
		{
			GUIContent[] items = { new GUIContent("A"), new GUIContent("B"), new GUIContent("C") };
			// The button rect is in GUI space (origin top-left, y down), which the test's mouse
			// positions are worked out against.
			done |= Popup.List(new Rect(10f, 10f, 100f, 40f), ref show, ref entry, new GUIContent("Pick"), items, new GUIStyle());
		}
	}

	static void Point(Vector3 world)
	{
		// WorldToScreenPoint gives pixels with y up from the bottom, the same space Input mouse
		// positions use.
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));
	}

	/// <summary>Presses and releases the left button, a frame each.</summary>
	static void Click()
	{
		// The button is held through a whole tick, so the press and the release reach the scripts
		// in separate frames.
		Input.SetMouseButton(0, true);
		Engine.Tick(0.02f);
		Input.SetMouseButton(0, false);
		Engine.Tick(0.02f);
	}

	/// <summary>
	/// Reads _Color from the renderer's property block, not from its material.
	/// </summary>
	static Color Tint(GameObject go)
	{
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		go.renderer.GetPropertyBlock(block);
		return block.GetColor("_Color");
	}

	[Fact]
	public void J17_TheSplashShowsOnceAndAKeySkipsToItsFade()
	{
		Engine.LoadScene("TitleScene");
		Frames(1);
		// The single DrawTexture record is the splash, fully opaque on the first frame.
		Assert.Equal(1f, GUI.drawn.Single(r => r.kind == "DrawTexture").color.a);
		Input.SetKey(KeyCode.Space, true);
		Frames(1);
		Input.SetKey(KeyCode.Space, false);
		// One second after the key, the splash alpha has fallen to 0.5, to two decimals.
		Frames(50);
		Assert.Equal(0.5f, GUI.drawn.Single(r => r.kind == "DrawTexture").color.a, 2);
		Frames(55);
		Assert.Null(GameObject.Find("Splash"));
		// Reloading the title checks that the splash is not shown on a second load.
		Application.LoadLevel("TitleScene");
		Frames(2);
		Assert.Null(GameObject.Find("Splash"));
		NoErrors();
	}

	[Fact]
	public void J18_MenuItemsPulseOnHoverAndAClickFramesGunsOrEmbarks()
	{
		Engine.LoadScene("TitleScene");
		GameObject guns = GameObject.Find("GUNS");
		// With the shake off, the camera holds still, so a world point keeps the same screen
		// position.
		Camera.main.GetComponent<CameraWaggle>().Shake = false;
		Frames(1);
		Point(guns.transform.position);
		Frames(10);
		// A fifth of the way through the pulse: 0.4 of the way to the tween colour.
		Assert.Equal(Color.Lerp(Color.white, Color.yellow, 0.4f).b, Tint(guns).b, 3);
		Assert.True(guns.transform.GetChild(0).renderer.enabled && guns.audio.isPlaying);
		Click();
		// Clicking GUNS turns the camera shake back on.
		Assert.True(Camera.main.GetComponent<CameraWaggle>().Shake);
		Frames(50);
		Vector3 cam = Camera.main.transform.position;
		// After one second the camera has risen above y 9 and come in closer than z 18.5.
		Assert.True(cam.y > 9f && cam.z < 18.5f, cam.ToString());
		Point(GameObject.Find("EMBARK").transform.position);
		Frames(1);
		Click();
		Assert.Equal("IntegratedLevel", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void J19_MenuWordsOpenCreditsAndHowToPlayAndTheirBackButtonReturnsWithTheClickSound()
	{
		Engine.LoadScene("TitleScene");
		Frames(1);
		Camera root = Camera.main;
		// Taken once while the menu camera is enabled, then reused on both passes.
		Vector3 embark = root.WorldToScreenPoint(GameObject.Find("EMBARK").transform.position);
		AudioSource click = GameObject.Find("MenuClick").audio;
		// Both pages run on the same loaded title, so the second pass also shows that the first
		// page closed fully.
		foreach (System.Type type in new[] { typeof(CreditsScript), typeof(HowToPlayScript) }) {
			Behaviour page = (Behaviour)Object.FindObjectOfType(type);
			Point(GameObject.Find(type == typeof(CreditsScript) ? "CREDITS" : "HOW TO PLAY").transform.position);
			Click();
			// Opening a page enables its behaviour and disables the root camera.
			Assert.True(page.enabled && !root.enabled);
			// Two seconds on the page: the words under it are out of reach, EMBARK's place too.
			Frames(100);
			Input.SetMousePosition(embark);
			Click();
			// A click where EMBARK sits, while a page is open, must not load the level.
			Assert.Equal("TitleScene", Application.loadedLevelName);
			// Stopping the click sound first lets the later isPlaying check prove the back button
			// played it.
			click.Stop();
			Assert.Contains(GUI.drawn, r => r.kind == "Box" && r.rect.width == Screen.width);
			Rect button = GUI.drawn.Single(r => r.kind == "Button").rect;
			// Turns the button's GUI rect into mouse space, 5 px inside its bottom-left corner: y
			// = Screen.height − button.y − button.height + 5. For a 30-high button at y 400 on a
			// 600-high screen, y is 175.
			Input.SetMousePosition(new Vector3(button.x + 5f, Screen.height - button.y - button.height + 5f, 0f));
			Click();
			Assert.False(page.enabled);
			Assert.True(root.enabled && click.isPlaying);
			Assert.DoesNotContain(Object.FindObjectsOfType(typeof(CreditsScript)).Concat(Object.FindObjectsOfType(typeof(HowToPlayScript))), b => ((Behaviour)b).enabled);
		}
		NoErrors();
	}

	[Fact]
	public void J20_AKeyPlaysTheMovieFadesToBlackAndLoadsTheTitle()
	{
		// FakeTitleScene holds the movie and the black plane, and it loads TitleScene at the end.
		Engine.LoadScene("FakeTitleScene");
		GameObject movie = GameObject.Find("ExplosionMovie"), black = GameObject.Find("BlackPlane");
		MovieTexture clip = (MovieTexture)movie.renderer.sharedMaterial.mainTexture;
		Frames(2);
		// Before any key, the movie is hidden and only the music plays.
		Assert.False(movie.renderer.enabled);
		// The expected x scale is 2 × 640 / 360, about 3.556.
		Assert.Equal(2f * 640f / 360f, movie.transform.localScale.x, 3);
		Assert.True(GameObject.Find("Music").audio.isPlaying && !movie.audio.isPlaying);
		Input.SetKey(KeyCode.Space, true);
		Frames(1);
		Input.SetKey(KeyCode.Space, false);
		// One key press starts the clip, shows the quad and starts its sound, and the music stops.
		Assert.True(clip.isPlaying && movie.renderer.enabled && movie.audio.isPlaying);
		Assert.False(GameObject.Find("Music").audio.isPlaying);
		// Half of the fade, which lasts a quarter of the movie.
		Frames(24);
		Assert.Equal(0.5f, black.renderer.material.color.a, 1);
		Frames(50);
		Assert.Equal("TitleScene", Application.loadedLevelName);
		// After the load, the movie sits under the new main camera, and only one MainCamera-tagged
		// object exists.
		Assert.Equal(Camera.main.transform, movie.transform.parent);
		Assert.Single(GameObject.FindGameObjectsWithTag("MainCamera"));
		Assert.True(movie.transform.localPosition == new Vector3(0f, 0f, 5f));
		Frames(160);
		// 160 frames later the movie object has been destroyed.
		Assert.Null(GameObject.Find("ExplosionMovie"));
		NoErrors();
	}

	[Fact]
	public void J21_TheMenuCameraAndLayoutFitTheScreen()
	{
		// The test starts windowed, so the StartFullscreen part has a visible effect.
		Screen.fullScreen = false;
		GameObject title = null, confetti = null;
		Build(() => {
			Scenes.TitleScene();
			// Title is a child of the main camera at local z 1; the AdjustTitleTextScript depth of
			// 3 moves it to z 3.
			title = Scenes.Make("Title", GameObject.Find("Main Camera").transform, new Vector3(0f, 0f, 1f));
			title.AddComponent<AdjustTitleTextScript>().depth = 3f;
			confetti = Scenes.Make("Confetti", null, new Vector3(0f, 1f, 25f));
			// With left false, the confetti's x ends at 5 × aspect; at an aspect of 1.778 that is
			// 8.889.
			confetti.AddComponent<ConfettiAlign>().left = false;
			Scenes.Make("Fullscreen", null, Vector3.zero).AddComponent<StartFullscreen>();
		});
		Camera cam = Camera.main;
		// The aspect is read before the first frame and reused in every layout check.
		float aspect = cam.aspect;
		Frames(1);
		Assert.Equal(5f * aspect, confetti.transform.position.x, 3);
		// ConfettiAlign removes itself once the confetti is placed.
		Assert.Null(confetti.GetComponent<ConfettiAlign>());
		Assert.True(Screen.fullScreen);
		Assert.Null(GameObject.Find("Fullscreen"));
		// The title x is −5·aspect + 100·aspect / Screen.width; at an aspect of 1.778 and a width
		// of 1024 that is −8.889 + 0.174 = −8.715.
		Assert.Equal(-5f * aspect + 10f * 10f * aspect / Screen.width, title.transform.localPosition.x, 3);
		Assert.Equal(new Vector3(0.1f, 0.1f, 1f), title.transform.localScale);
		Assert.Equal(3f, title.transform.localPosition.z);
		// The waggle jitters the camera about its place and eases the zoom back.
		Frames(50);
		Vector3 p = cam.transform.position;
		Vector3 home = new Vector3(0f, 7.028724f, 20f);
		// The jitter moves x and z only: y equals home exactly, and the camera stays within 0.5 of
		// home.
		Assert.True(p != home && Vector3.Distance(p, home) < 0.5f && p.y == home.y, p.ToString());
		cam.GetComponent<CameraWaggle>().Shake = false;
		Frames(1);
		// With the shake off, orthographicSize settles at 5 × (3 − aspect); at an aspect of 1.5
		// that is 7.5.
		Assert.Equal(5f * (3f - aspect), cam.orthographicSize, 3);
		NoErrors();
	}

	[Fact]
	public void J21_PopupListOpensOnAPressOverItsButtonAndPicksTheRowUnderTheRelease()
	{
		PopupHost popup = null;
		Build(() => popup = Scenes.Make("Popup", null, Vector3.zero).AddComponent<PopupHost>());
		// The press at x 300 falls outside the button's 10–110 span, so the list must stay closed.
		Input.SetMousePosition(new Vector3(300f, Screen.height - 30f, 0f));
		Click();
		Assert.False(popup.show || popup.done);
		// Rows are 14.4 high from the button's top: the press at 20 is in the first, the release
		// at 45 in the third.
		Input.SetMousePosition(new Vector3(50f, Screen.height - 20f, 0f));
		// The press is held through a frame, so Popup.List sees it while the mouse is over its
		// button.
		Input.SetMouseButton(0, true);
		Frames(1);
		Assert.True(popup.show);
		Assert.Equal(3, GUI.drawn.Count(r => r.kind == "SelectionGrid"));
		Input.SetMousePosition(new Vector3(50f, Screen.height - 45f, 0f));
		Input.SetMouseButton(0, false);
		// The release over the third row picks index 2 and closes the list.
		Frames(1);
		Assert.True(popup.done);
		Assert.False(popup.show);
		Assert.Equal(2, popup.entry);
		NoErrors();
	}

	[Fact]
	public void SelectScriptPulsesBackInTheSecondHalfAndClearsWhenTheMouseLeaves()
	{
		Engine.LoadScene("TitleScene");
		GameObject embark = GameObject.Find("EMBARK");
		Camera.main.GetComponent<CameraWaggle>().Shake = false;
		Frames(1);
		Point(embark.transform.position);
		// 1.7 s: 0.7 into the second pulse, 0.4 of the way back.
		Frames(85);
		Assert.Equal(Color.Lerp(Color.yellow, Color.white, 0.4f).b, Tint(embark).b, 3);
		// Moving the mouse off EMBARK resets its tint to white at once and hides its child
		// highlight.
		Input.SetMousePosition(Vector3.zero);
		Frames(1);
		Assert.Equal(Color.white, Tint(embark));
		Assert.False(embark.transform.GetChild(0).renderer.enabled);
		NoErrors();
	}

	[Fact]
	public void EncloseClickFramesTheUnionOfItsObjectsAndShakesOnlyWithGuns()
	{
		Engine.LoadScene("TitleScene");
		GameObject embark = GameObject.Find("EMBARK"), guns = GameObject.Find("GUNS");
		EncloseClick enclose = guns.GetComponent<EncloseClick>();
		Transform cam = Camera.main.transform;
		Frames(1);
		// When GUNS is not in the list, the framing of EMBARK and a bare object leaves the shake
		// off.
		enclose.objects = new List<GameObject> { embark, Scenes.Make("Bare", null, Vector3.zero) };
		enclose.OnClick();
		Frames(100);
		Assert.False(cam.GetComponent<CameraWaggle>().Shake);
		Assert.True(Vector3.Distance(new Vector3(0f, 10f, 22f), cam.position) < 0.05f, cam.position.ToString());
		// When GUNS is in the list, the camera settles near (0, 10, 20) and the shake turns on.
		enclose.objects = new List<GameObject> { guns, embark };
		enclose.OnClick();
		Frames(100);
		Assert.True(cam.GetComponent<CameraWaggle>().Shake);
		Assert.True(Vector3.Distance(new Vector3(0f, 10f, 20f), cam.position) < 0.1f, cam.position.ToString());
		// An empty selection leaves the camera and its shake alone.
		enclose.objects.Clear();
		enclose.OnClick();
		Assert.True(cam.GetComponent<CameraWaggle>().Shake);
		NoErrors();
	}
}
