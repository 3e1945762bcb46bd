// Stand-in for the Unity engine's Standard Assets: ImageEffectBase and ImageEffects.RenderDistortion.
using UnityEngine;

/// <summary>A camera effect drawing through a material made from its shader.</summary>
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	[System.NonSerialized] Material effectMaterial;

	/// <summary>Without a shader the effect turns itself off.</summary>
	protected virtual void Start()
	{
		if (!shader) enabled = false;
	}

	/// <summary>Made from the shader on first use, kept out of the scene.</summary>
	protected Material material
	{
		get
		{
			if (effectMaterial == null) {
				effectMaterial = new Material(shader);
				effectMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return effectMaterial;
		}
	}

	protected virtual void OnDisable()
	{
		if (effectMaterial) DestroyImmediate(effectMaterial);
	}
}

public static class ImageEffects
{
	/// <summary>Sets the twirl's rotation (angle in degrees about z) and centre and radius (viewport units), then blits through it.</summary>
	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
	{
		material.SetMatrix("_RotationMatrix", Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, angle), Vector3.one));
		material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
		Graphics.Blit(source, destination, material);
	}
}
