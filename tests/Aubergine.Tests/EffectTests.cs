/*
 * Each test builds a small scene through Build, advances time with Frames, then reads back
 * material properties, transforms, counters or generated text to check the camera image effects,
 * the building intro, the colouring and motion scripts, the line drawer, the haiku generator and
 * RNG. Make places objects at the origin, EffectMaterial reaches the material an ImageEffectBase
 * creates, and Piece builds haiku entries with their chaining groups. Static state such as
 * LineDrawer.enabled is set back before a test ends.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Camera effects, the small scene scripts (building intro, colours, motion, lines) and the haiku generator.</summary>
public class EffectTests : Play
{
	static GameObject Make(string name)
	{
		return Scenes.Make(name, null, Vector3.zero);
	}

	/// <summary>The material an image effect made from its shader.</summary>
	static Material EffectMaterial(ImageEffectBase effect)
	{
		// The material property is non-public on ImageEffectBase, so it is read by reflection on
		// that base type, which also works for TwirlEffect and VortexEffect.
		return (Material)typeof(ImageEffectBase).GetProperty("material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(effect, null);
	}

	static HaikuGenerator.HaikuPiece Piece(string text, int prevGroup, int group)
	{
		return new HaikuGenerator.HaikuPiece { text = text, prevGroup = prevGroup, haikuGroup = group };
	}

	[Fact]
	public void J26_CameraEffectsSetTheirMaterialsEachFrameAndRestoreThem()
	{
		// These starting values differ from what the effects write, so the checks after the
		// components are destroyed can tell a restored value (7, 0.25) from one left behind.
		Material swirl = Scenes.Mat("Swirl"), wave = Scenes.Mat("Shockwave"), grey = Scenes.Mat("Greyscale"), mask = Scenes.Mat("Mask");
		swirl.SetFloat("_Radius", 7f);
		grey.SetFloat("_ColorBlendAmount", 0.25f);
		GameObject cam = null;
		Build(() => {
			cam = Scenes.Make("Main Camera", null, new Vector3(0f, 0f, -10f));
			Scenes.MainCamera(cam, false);
			cam.AddComponent<SwirlScript>().swirlMat = swirl;
			cam.AddComponent<ShockwaveScript>().postShader = wave;
			cam.AddComponent<CameraGreyscale>().postShader = grey;
			cam.AddComponent<TwirlEffect>().shader = Shader.Find("Twirl");
			cam.AddComponent<VortexEffect>().shader = Shader.Find("Vortex");
			cam.AddComponent<RenderTextureMask>().renderMaterial = mask;
			cam.AddComponent<AnimatedRenderMask>();
			cam.AddComponent<SepiaToneEffect>().shader = Shader.Find("Sepia");
		});
		Frames(1);
		// The swirl is registered before its sphere and angle are set, so the script must read the
		// SwirlData each frame rather than copy it once; 90 degrees is expected back as PI/2
		// radians.
		SwirlScript.SwirlData s = new SwirlScript.SwirlData();
		cam.GetComponent<SwirlScript>().AddSwirl(s);
		s.SetSphereOfInfluence(Vector3.zero, 1f);
		s.SetAngle(90f);
		cam.GetComponent<ShockwaveScript>().AddWave(new ShockwaveScript.Shockwave { radius = 2f, width = 0.5f, center = new Vector3(1f, 2f, 3f) });
		cam.GetComponent<CameraGreyscale>().colorBlendAmount = 0.5f;
		cam.GetComponent<TwirlEffect>().angle = 90f;
		// The camera moves after the first frame, so _VPInverse must come from the camera's
		// current matrices, not from its starting position.
		cam.transform.position = new Vector3(0f, 1f, -10f);
		// Counted before the 9 frames: 36 new vertices is 9 frames of one 4-vertex quad.
		int vertices = GL.vertexCount;
		Frames(9);
		// Swirl: the sphere in pixels, 1 unit at 10 units' distance under a 60 degree view of 768 pixels.
		Assert.Equal(new Vector4(512f, 384f, 0f, 0f), swirl.GetVector("_Center"));
		// 384 is half the 768-pixel height and tan 30 degrees half the 60-degree view, so at
		// distance 10 one unit spans 384 / 5.774, about 66.51 pixels.
		Assert.Equal(384f / (10f * Mathf.Tan(30f * Mathf.Deg2Rad)), swirl.GetFloat("_Radius"), 2);
		Assert.Equal(Mathf.PI / 2f, swirl.GetFloat("_Angle"), 4);
		// Shockwave: the wave, the depth texture and the inverse view-projection of the moved camera.
		Camera c = cam.camera;
		Assert.Equal(new Vector4(2f, 0.5f, 1f, 2f), new Vector4(wave.GetFloat("_Radius"), wave.GetFloat("_Width"), wave.GetVector("_Center").x, wave.GetVector("_Center").y));
		Assert.Equal(DepthTextureMode.Depth, c.depthTextureMode);
		Vector3 q = new Vector3(0.5f, 0.5f, 0.5f);
		// Both matrices map one sample point, so the shader's matrix must equal the inverse of
		// projection times world-to-camera for the moved camera.
		Assert.Equal((c.projectionMatrix * c.worldToCameraMatrix).inverse.MultiplyPoint(q), wave.GetMatrix("_VPInverse").MultiplyPoint(q));
		Assert.Equal(0.5f, grey.GetFloat("_ColorBlendAmount"));
		// Twirl and vortex: their angle, centre and radius.
		Material twirl = EffectMaterial(cam.GetComponent<TwirlEffect>()), vortex = EffectMaterial(cam.GetComponent<VortexEffect>());
		Assert.Equal(new Vector4(0.5f, 0.5f, 0.3f, 0.3f), twirl.GetVector("_CenterRadius"));
		// Unity's Vector3 == allows small float error; turning right onto up shows the 90-degree
		// twirl angle reached the matrix.
		Assert.True(Vector3.up == twirl.GetMatrix("_RotationMatrix").MultiplyPoint(Vector3.right));
		Assert.Equal(new Vector4(0.5f, 0.5f, 0.4f, 0.4f), vortex.GetVector("_CenterRadius"));
		// The mask: a quad each frame, its parameter rising by speed a second.
		Assert.Equal(36, GL.vertexCount - vertices);
		// Ten frames have run since the mask started (1 plus 9); at 0.02 s each and speed 0.5 the
		// parameter reaches 0.1.
		Assert.Equal(10 * 0.02f * 0.5f, mask.GetFloat("_Param"), 4);
		// Sepia alone: once through its material each frame.
		foreach (MonoBehaviour m in cam.GetComponents<MonoBehaviour>()) m.enabled = m is SepiaToneEffect;
		int blits = Graphics.blitCount;
		Frames(2);
		Assert.Equal(2, Graphics.blitCount - blits);
		foreach (MonoBehaviour m in cam.GetComponents<MonoBehaviour>()) Object.Destroy(m);
		// Destroy takes effect at the end of the frame, so one frame must pass before the restored
		// values are read.
		Frames(1);
		Assert.Equal(7f, swirl.GetFloat("_Radius"));
		Assert.Equal(0f, swirl.GetFloat("_Angle"));
		Assert.Equal(0.25f, grey.GetFloat("_ColorBlendAmount"));
		Assert.Equal(DepthTextureMode.None, c.depthTextureMode);
		NoErrors();
	}

	[Fact]
	public void J27_BuildingIntroGrowsTheStructureAfterItsWaitThenRemovesItself()
	{
		BuildingIntro intro = null;
		Build(() => intro = Make("Building").AddComponent<BuildingIntro>());
		Transform t = intro.transform;
		int done = 0;
		intro.BuildIntroDoneEvent += () => done++;
		// For the first 5 frames the intro is still waiting and the scale stays 1; at 31 frames it
		// is halfway, at 61 it is back to 1 and the component is gone.
		Frames(5);
		Assert.Equal(Vector3.one, t.localScale);
		Frames(26);
		Assert.Equal(0.5f, t.localScale.x, 1);
		Frames(30);
		Assert.Equal(Vector3.one, t.localScale);
		Assert.Null(t.GetComponent<BuildingIntro>());
		Frames(5);
		// Five more frames after removal still leave one call, so the done event fires once only.
		Assert.Equal(1, done);
		NoErrors();
	}

	[Fact]
	public void J27_ColourScriptsPaintTheirRenderers()
	{
		Material building = Scenes.Mat("Building");
		GameObject tower = null, hut = null, sign = null, glow = null, text = null;
		Build(() => {
			tower = Make("Tower");
			Scenes.Shape(Scenes.Make("Floor", tower.transform, Vector3.zero));
			hut = Make("Hut");
			foreach (GameObject b in new[] { tower, hut }) {
				b.tag = "Building";
				Scenes.Shape(b);
			}
			Make("World").AddComponent<WorldColorScript>().BuildingMaterial = building;
			sign = Make("Sign");
			Scenes.Shape(sign);
			sign.AddComponent<ColorScript>().color = Color.red;
			glow = Make("Glow");
			Scenes.Shape(glow);
			glow.AddComponent<AnimateColorScript>().color = Color.green;
			text = Make("Text");
			Scenes.Shape(text);
			text.AddComponent<TextMesh>().color = Color.blue;
			text.AddComponent<SDFColor>();
		});
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		block.AddFloat("_Glow", 2f);
		// A _Glow value set beforehand shows ColorScript adds _Color to the renderer's block
		// instead of replacing it.
		sign.renderer.SetPropertyBlock(block);
		// Captured before Start, since a building with children must keep its own material while
		// only the children get the shared one.
		Material towerOwn = tower.renderer.sharedMaterial;
		Frames(1);
		// WorldColorScript: a building's children get the material, a childless building its own.
		Assert.Same(building, tower.transform.GetChild(0).renderer.sharedMaterial);
		Assert.Same(towerOwn, tower.renderer.sharedMaterial);
		Assert.Same(building, hut.renderer.sharedMaterial);
		// ColorScript: the colour joins the renderer's block.
		sign.renderer.GetPropertyBlock(block);
		Assert.Equal(Color.red, block.GetColor("_Color"));
		Assert.Equal(2f, block.GetFloat("_Glow"));
		// AnimateColorScript and SDFColor follow their colour each frame.
		glow.GetComponent<AnimateColorScript>().color = Color.cyan;
		text.GetComponent<TextMesh>().color = Color.magenta;
		Frames(1);
		Assert.Equal(Color.cyan, glow.renderer.material.color);
		Assert.Equal(Color.magenta, text.renderer.material.color);
		NoErrors();
	}

	[Fact]
	public void J27_RotateDemoCamAndPlayOnceMoveTheirObjects()
	{
		GameObject spin = null, cam = null, intro = null;
		Build(() => {
			spin = Make("Spinner");
			spin.AddComponent<RotateScript>();
			cam = Make("DemoCam");
			cam.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			// Turned 90 degrees about y, the camera's right axis lies along world -z, so two
			// frames of L at 2 a frame reach (0, 0, -4) and one frame holding both keys steps back
			// to -2.
			cam.AddComponent<DemoCam>().moveMag = 2f;
			intro = Make("Intro");
			Animation a = intro.AddComponent<Animation>();
			// The clip is set to loop, so it has stopped after 56 frames only because
			// PlayOnceScript plays it once.
			a.clip = new AnimationClip(1f);
			a.wrapMode = WrapMode.Loop;
			intro.AddComponent<PlayOnceScript>();
		});
		Frames(3);
		// Three frames give 30 degrees about z, 10 a frame.
		Assert.Equal(30f, spin.transform.eulerAngles.z, 3);
		Assert.True(intro.animation.isPlaying);
		// L moves along the right axis, K back; K wins when both are held.
		Input.SetKey(KeyCode.L, true);
		Frames(2);
		Assert.True(new Vector3(0f, 0f, -4f) == cam.transform.position, cam.transform.position.ToString());
		Input.SetKey(KeyCode.K, true);
		Frames(1);
		Assert.True(new Vector3(0f, 0f, -2f) == cam.transform.position, cam.transform.position.ToString());
		Frames(50);
		Assert.False(intro.animation.isPlaying);
		NoErrors();
	}

	[Fact]
	public void J27_DrawLinesDrawsWhatIsRegisteredEachFrameUnlessOff()
	{
		Build(() => Scenes.MainCamera(Make("Main Camera"), false).gameObject.AddComponent<DrawLines>());
		object line = new object();
		int drawn = 0;
		// The callback counts only calls made with its own registered object.
		LineDrawer.Instance.RegisterLineDrawer(line, o => { if (o == line) drawn++; });
		Frames(3);
		LineDrawer.enabled = false;
		Frames(2);
		LineDrawer.enabled = true;
		// Three frames drew the line; the two frames with LineDrawer.enabled false added none.
		Assert.Equal(3, drawn);
		NoErrors();
	}

	[Fact]
	public void J28_GetHaikuChainsThreeLinesByGroupAndNeverRepeatsTheLastOne()
	{
		HaikuGenerator h = null;
		Build(() => {
			h = Make("Haiku").AddComponent<HaikuGenerator>();
			// a1 ends in group 1, so after it only b2 or b3 may follow; the other first lines lead
			// to b0 or b1.
			h.firstLines = new List<HaikuGenerator.HaikuPiece> { Piece("a0", 0, 0), Piece("a1", 0, 1), Piece("a2", 0, 0) };
			h.secondLines = new List<HaikuGenerator.HaikuPiece> { Piece("b0", 0, 0), Piece("b1", 0, 1), Piece("b2", 1, 0), Piece("b3", 1, 1) };
			h.thirdLines = new List<HaikuGenerator.HaikuPiece> { Piece("c0", 0, 0), Piece("c1", 0, 0), Piece("c2", 1, 0), Piece("c3", 1, 0) };
		});
		Dictionary<string, HaikuGenerator.HaikuPiece> all = new Dictionary<string, HaikuGenerator.HaikuPiece>();
		foreach (List<HaikuGenerator.HaikuPiece> lines in new[] { h.firstLines, h.secondLines, h.thirdLines })
			foreach (HaikuGenerator.HaikuPiece p in lines) all[p.text] = p;
		HashSet<string> firsts = new HashSet<string>();
		// Empty strings never match a real line, so the first haiku passes the repeat check.
		string[] last = { "", "", "" };
		for (int i = 0; i < 200; i++) {
			string[] haiku = h.GetHaiku().Split('\n');
			Assert.Equal(all[haiku[0]].haikuGroup, all[haiku[1]].prevGroup);
			Assert.Equal(all[haiku[1]].haikuGroup, all[haiku[2]].prevGroup);
			// Where only two lines can follow a given group, this forces them to alternate between
			// draws.
			for (int k = 0; k < 3; k++) Assert.NotEqual(last[k], haiku[k]);
			firsts.Add(haiku[0]);
			last = haiku;
		}
		// All three first lines must appear in 200 draws, so none is shut out by the chaining or
		// the no-repeat rule.
		Assert.Equal(3, firsts.Count);
		NoErrors();
	}

	[Fact]
	public void RngRangesIncludeBothEndsAndASeedRepeatsItsSequence()
	{
		// A negative seed must still give ranges and values within bounds.
		RNG rng = new RNG(-5);
		bool low = false, high = false;
		for (int i = 0; i < 1000; i++) {
			// Both ends are inclusive: over 1000 draws 1 and 6 must each appear at least once.
			int n = rng.Range(1, 6);
			Assert.InRange(n, 1, 6);
			low |= n == 1;
			high |= n == 6;
			Assert.InRange(rng.Range(2f, 3f), 2f, 3f);
			Assert.InRange(rng.value, 0, int.MaxValue);
		}
		Assert.True(low && high);
		RNG a = new RNG(42), b = new RNG(42);
		// Two generators built from the same seed return the same first three values; a different
		// seed must differ at its first value.
		Assert.Equal(new[] { a.value, a.value, a.value }, new[] { b.value, b.value, b.value });
		Assert.NotEqual(new RNG(43).value, new RNG(42).value);
	}
}
