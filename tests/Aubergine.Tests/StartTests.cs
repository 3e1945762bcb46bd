/*
 * Runs Program.Main on the title scene with the example's input file, capturing console output. It
 * checks that the run ends in IntegratedLevel, prints no "error:" and reports the picked gun's
 * text.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The README's start: the example's input file plays the title into the level.</summary>
public class StartTests : Play
{
	[Fact]
	public void TitleRunReachesTheLevelAndFiresAPickedGun()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "example", "title-to-level.txt"))) dir = Path.GetDirectoryName(dir);
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			Program.Main(new[] { "TitleScene", Path.Combine(dir, "example", "title-to-level.txt") });
		} finally {
			// The console is restored even if Main throws.
			Console.SetOut(console);
		}
		Assert.Equal("IntegratedLevel", Application.loadedLevelName);
		Assert.DoesNotContain("error:", output.ToString());
		Assert.Contains("Gun Text: \"Laser 31 \"", output.ToString());
	}
}
