using UnityEngine;

public class DemoCam : MonoBehaviour {
	Transform trans;
	public float moveMag = 1.0f;
	// Use this for initialization
	void Start () {
		trans = gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Movement runs along the object's right axis.
		Vector3 forward = trans.right;
		
		// K wins when both keys are held. moveMag applies per frame, not per second.
		if(Input.GetKey(KeyCode.K) ){
			trans.position -= forward.normalized * moveMag;
		}else if(Input.GetKey(KeyCode.L)){
			trans.position += forward.normalized * moveMag;
		}
	}
	
	void MoveToPan(){

	}
}
