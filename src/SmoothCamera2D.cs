/*
 * Follows the car with a damped camera that holds it near 30% across and 40% up the view, and
 * zooms out as the car moves away from y = 0.
 */
using UnityEngine;

public class SmoothCamera2D : MonoBehaviour {

	CarScript car = null;
	public Transform target;
	Camera cam;

	public float dampTime = 0.15f;
	private Vector3 velocity = Vector3.zero;

	// Use this for initialization
	void Start () {
		cam = gameObject.GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void Update () {
		// The lookup repeats while no car exists, which picks up a replacement car after the old
		// one is destroyed.
		if (car == null) {
			car = FindObjectOfType<CarScript>();
			if (car)
				target = car.transform;
			return;
		}
		if (target)
		{
			
			Vector3 point = cam.WorldToViewportPoint(target.position);
			Vector3 delta = target.position - cam.ViewportToWorldPoint(new Vector3(0.3f, 0.4f, point.z)); 
			// Only half of the vertical offset is chased, so the camera follows climbs and drops
			// more loosely than horizontal motion.
			delta.y = delta.y / 2;
			Vector3 destination = transform.position + delta;
			transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
			
			// Example: a car at y = 8 or y = -8 gives an orthographic size of 8.
			cam.orthographicSize = 6 + 1 * Mathf.Abs(target.position.y / 4);
		}
	}
}
