/*
 * At startup, finds every object tagged Building and gives BuildingMaterial to its direct
 * children's renderers, or to its own renderer when it has no children.
 */
using UnityEngine;

public class WorldColorScript : MonoBehaviour {
	
	public Material BuildingMaterial;
	
	public Color[] ColorList = new Color[] {
		Color.blue,
		Color.cyan,
		Color.green,
		Color.magenta,
		Color.red,
		Color.white,
		Color.yellow,
	};

	// Use this for initialization
	void Start () {
		NowInRealTechnicolor();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnDestroy()
	{
	}

	void NowInRealTechnicolor() {
		GameObject[] buildings = GameObject.FindGameObjectsWithTag("Building");
		foreach(GameObject building in buildings)
		{
			// With seven colors, Length/2 is 3 and integer Range yields 0 to 2, so colorIndex is
			// 0, 2 or 4 and colorIndex + 1 stays in bounds.
			int colorIndex = (int)Random.Range(0, this.ColorList.Length/2) * 2;
			Color primaryColor = ColorList[colorIndex];
			Color secondaryColor = ColorList[colorIndex + 1];
			
			
			
			if(building.transform.childCount > 0)
			{
				for(int i=0; i<building.transform.childCount; i++)
				{
					Transform child = building.transform.GetChild(i);
					if(child.gameObject.renderer)
					{
						child.gameObject.renderer.material = BuildingMaterial;
					}
				}
			}
			else
			{
				if(building.renderer)
				{
					building.renderer.material = BuildingMaterial;
				}
			}
		
		}
	}
	
}
