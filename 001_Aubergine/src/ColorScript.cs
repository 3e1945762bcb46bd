/*
 * Gives this object's renderer its own color through a property block, leaving the shared material
 * unchanged.
 */
using UnityEngine;

public class ColorScript : MonoBehaviour {

    public Color color;

	void Start () {
        MaterialPropertyBlock _propBlock = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(_propBlock);
        _propBlock.AddColor("_Color", color);
        renderer.SetPropertyBlock(_propBlock);

	}

	void Update () {
        
    }
}
