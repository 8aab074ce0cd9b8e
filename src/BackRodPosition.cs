using UnityEngine;

public class BackRodPosition : MonoBehaviour {

	public Transform backWheel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Follows the back wheel at no more than 5 units per second, so a fast wheel leaves the
		// rod trailing behind.
		transform.position = Vector3.MoveTowards (transform.position,backWheel.position,5*Time.deltaTime);

	}



}
