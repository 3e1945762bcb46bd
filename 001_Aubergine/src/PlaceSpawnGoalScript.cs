/*
 * Once the city graph reports that it is ready, picks a random high node of the road graph as the
 * player start, five units above ground. It then picks a different high node as the goal and
 * places the goal prefab there at ground level. Both points are written into the InitInfo, which
 * is passed on through EnvironmentSetupCompleteEvent.
 */
using UnityEngine;

public class PlaceSpawnGoalScript : MonoBehaviour
{
	public GameObject goalPrefab;
	
	Vector3 spawnPoint = new Vector3();
	Vector3 goalLocation = new Vector3();
    public delegate void EnvironmentSetupCompleteEventHandler(InitInfo info);
    public event EnvironmentSetupCompleteEventHandler EnvironmentSetupCompleteEvent;

	// Use this for initialization
	void Start ()
	{
        GetComponent<CityGraphManagerScript>().CityGraphInitializedEvent += RunSetup;
    }

    void RunSetup(InitInfo info)
    {
        PlaceSpawn();
        PlaceGoal();
        info.playerStart = spawnPoint;
        info.playerGoal = goalLocation;
        EnvironmentSetupCompleteEvent(info);
    }
	
	void PlaceSpawn()
	{
		RoadSystem rs = GetComponent<RoadSystem>();
        Vector2 v = rs.roadGraph.GetHighNodes()[UnityEngine.Random.Range(0, rs.roadGraph.GetHighNodes().Count)].position;
        spawnPoint = new Vector3(v.x, rs.groundLevel+ 5, v.y);
	}
	
	
	void PlaceGoal()
	{
		RoadSystem rs = GetComponent<RoadSystem>();
        Vector2 v = rs.roadGraph.GetHighNodes()[UnityEngine.Random.Range(0, rs.roadGraph.GetHighNodes().Count)].position;
        // The candidate is raised by five like the spawn point so that equal nodes compare equal,
        // and drawing repeats until the goal differs from the start.
        while (new Vector3(v.x, rs.groundLevel + 5, v.y) == spawnPoint)
            v = rs.roadGraph.GetHighNodes()[UnityEngine.Random.Range(0, rs.roadGraph.GetHighNodes().Count)].position;

        goalLocation = new Vector3(v.x, rs.groundLevel, v.y);

		GameObject o = Instantiate(goalPrefab) as GameObject;
		o.transform.position = goalLocation;
	}

    // Update is called once per frame
    void Update()
    {
    }
}
