// The example host: does the engine's part for the game. It loads a scene (Scenes.cs), plays frames
// of 0.02 s (one physics step each) with the input of an input file, prints a status after each
// line of it and saves each texture drawn through GUI as a PNG file in the current directory.
//   dotnet run --project example/Aubergine.Host -- <scene> [input file]
// The input file's form is described at the top of example/title-to-level.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	const float FrameTime = 0.02f;
	static readonly HashSet<Texture> saved = new HashSet<Texture>();

	public static void Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "TitleScene";
		string[] lines = args.Length > 1 ? File.ReadAllLines(args[1]) : new[] { "60" };
		UnityEngine.Random.seed = 1;
		Engine.SceneLoader = Scenes.Load;
		Engine.LoadScene(scene);
		foreach (string text in lines) {
			string line = text.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			Input.ReleaseAll();
			foreach (string word in words.Skip(1)) Hold(word);
			for (int i = int.Parse(words[0]); i > 0; i--) {
				Engine.Tick(FrameTime);
				SaveTextures();
			}
			PrintStatus(line);
		}
	}

	/// <summary>
	/// Holds one input word. As the project's input settings map them, W/S/A/D and the arrows also
	/// move the Vertical and Horizontal axes, Space is the Jump button, and mouse buttons 0 and 1
	/// are the Trigger and Trigger2 buttons.
	/// </summary>
	static void Hold(string word)
	{
		string kind = word.Substring(0, word.IndexOf(':'));
		string value = word.Substring(kind.Length + 1);
		string[] parts = value.Split(',', '=');
		switch (kind) {
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), value, true);
				Input.SetKey(key, true);
				if (key == KeyCode.W || key == KeyCode.UpArrow) Move("Vertical", 1f);
				if (key == KeyCode.S || key == KeyCode.DownArrow) Move("Vertical", -1f);
				if (key == KeyCode.D || key == KeyCode.RightArrow) Move("Horizontal", 1f);
				if (key == KeyCode.A || key == KeyCode.LeftArrow) Move("Horizontal", -1f);
				if (key == KeyCode.Space) Input.SetButton("Jump", true);
				break;
			case "button": Input.SetButton(value, true); break;
			case "axis": Input.SetAxis(parts[0], Number(parts[1])); break;
			case "mouse": Input.SetMousePosition(new Vector3(Number(parts[0]), Number(parts[1]), 0f)); break;
			case "click":
				int button = int.Parse(value);
				Input.SetMouseButton(button, true);
				if (button < 2) Input.SetButton(button == 0 ? "Trigger" : "Trigger2", true);
				break;
			default: throw new FormatException("Unknown input: " + word);
		}
	}

	static void Move(string axis, float by) { Input.SetAxis(axis, Mathf.Clamp(Input.GetAxis(axis) + by, -1f, 1f)); }

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void SaveTextures()
	{
		foreach (GUI.Record r in GUI.drawn) {
			Texture2D texture = r.texture as Texture2D;
			if (texture == null || !saved.Add(texture)) continue;
			string file = (string.IsNullOrEmpty(texture.name) ? "texture" + saved.Count : texture.name) + ".png";
			File.WriteAllBytes(file, texture.EncodeToPNG());
			Console.WriteLine("saved " + file + " (" + texture.width + "x" + texture.height + ")");
		}
	}

	static void PrintStatus(string line)
	{
		Console.WriteLine("[" + line + "] frame " + Time.frameCount + ", " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s, level " + Application.loadedLevelName);
		GameObject player = GameObject.FindWithTag("Player");
		if (player != null) {
			HealthScript health = player.GetComponent<HealthScript>();
			Console.WriteLine("  player at " + player.transform.position + ", health " + health.GetCurrentHealth() + "/" + health.startingHealth);
		}
		foreach (string name in new[] { "Gun Text", "Health Text" }) {
			GameObject go = GameObject.Find(name);
			if (go != null) Console.WriteLine("  " + name + ": \"" + go.GetComponent<TextMesh>().text + "\"");
		}
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy").Concat(GameObject.FindGameObjectsWithTag("GunEnemy")).ToArray();
		GameObject[] drops = GameObject.FindGameObjectsWithTag("GunDrop");
		if (Application.loadedLevelName == "IntegratedLevel")
			Console.WriteLine("  enemies alive " + enemies.Count(e => e.GetComponent<HealthScript>() != null) + ", gun drops" + string.Concat(drops.Select(d => " " + d.transform.position)));
		foreach (GUI.Record r in GUI.drawn) {
			string text = (r.text ?? "").Split('\n')[0];
			if (text.Length > 60) text = text.Substring(0, 60) + "...";
			string texture = r.texture != null ? " [" + r.texture.name + "]" : "";
			if (text.Length > 0 || texture.Length > 0) Console.WriteLine("  gui " + r.kind + " \"" + text + "\"" + texture);
		}
		foreach (IGrouping<string, string> log in Debug.messages.GroupBy(m => m))
			Console.WriteLine("  log: " + log.Key + (log.Count() > 1 ? " (x" + log.Count() + ")" : ""));
		Debug.messages.Clear();
		foreach (Exception e in Engine.Errors)
			Console.WriteLine("  error: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim());
		Engine.Errors.Clear();
	}
}
