/*
 * Applies a twirl distortion through ImageEffects.RenderDistortion, using the base class material
 * with this angle, centre and radius. It runs in edit mode as well.
 */
using UnityEngine;


[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Displacement/Twirl")]
public class TwirlEffect : ImageEffectBase
{
	public Vector2 radius = new Vector2(0.3f,0.3f);
	public float angle = 50;
	public Vector2 center = new Vector2(0.5f,0.5f);

	void OnRenderImage(RenderTexture source, RenderTexture destination){
		ImageEffects.RenderDistortion(material, source, destination, angle, center, radius);
	}
}
