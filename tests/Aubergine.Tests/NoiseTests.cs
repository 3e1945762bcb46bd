using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The noise pictures, rendered in Start and drawn through GUI.</summary>
public class NoiseTests : Play
{
	static bool Has(Texture2D tex, Func<Color, bool> match)
	{
		return tex.GetPixels().Any(match);
	}

	[Fact]
	public void PicturesHoldTheirGradientsAndAreDrawn()
	{
		Build(Scenes.NoisePictures);
		Frames(1);
		Texture2D[] pictures = GUI.drawn.Where(d => d.kind == "DrawTexture").Select(d => (Texture2D)d.texture).ToArray();
		Assert.Equal(4, pictures.Length);
		/* granite: pink and red grains in grey and white, with black flecks */
		Assert.True(Has(pictures[0], c => c.r > c.g * 1.5f));
		Assert.True(Has(pictures[0], c => c.b > c.r && c.r > 0.5f));
		Assert.True(Has(pictures[0], c => c.r + c.g + c.b < 0.1f));
		/* the terrains: grass and dirt plains, rock and snow mountains; the second one warped */
		foreach (Texture2D tex in new[] { pictures[1], pictures[2] }) {
			Assert.True(Has(tex, c => c.b == 0f && c.g > c.r));
			Assert.True(Has(tex, c => c.b > 0.3f && c.r == c.g && c.g == c.b));
		}
		Assert.NotEqual(pictures[1].GetPixels(), pictures[2].GetPixels());
		/* the planet: sea and land */
		Assert.Equal(512, pictures[3].width);
		Assert.True(Has(pictures[3], c => c.r == 0f && c.b > 0.3f));
		Assert.True(Has(pictures[3], c => c.r > 0.5f && c.g > c.b));
		NoErrors();
	}
}
