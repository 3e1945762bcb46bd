/*
 * Copies each camera frame through the material from ImageEffectBase, in play mode and edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Color Adjustments/Sepia Tone")]
public class SepiaToneEffect : ImageEffectBase {
	void OnRenderImage(RenderTexture source, RenderTexture destination){
		Graphics.Blit(source, destination, material);
	}
}
