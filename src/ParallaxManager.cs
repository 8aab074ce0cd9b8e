/*
 * Builds parallax by moving five background layers by fractions of the car's movement each frame.
 * The car is looked up again whenever it is missing, such as after a crash ad replaces it.
 */
using UnityEngine;

public class ParallaxManager : MonoBehaviour {

	public Transform layer2;
	public Transform layer3;
	public Transform layer4;
	public Transform layer5;
	public Transform layer6;
	public Transform car;

	private float lastPositionX;
	private float lastPositionY;

	void Start(){

		car = FindObjectOfType<CarScript>().transform;
			lastPositionX = car.position.x;
			lastPositionY = car.position.y;


	}

	void Update(){

		if (car == null) {
			if(FindObjectOfType<CarScript>()){
				car = FindObjectOfType<CarScript> ().transform;
				lastPositionX = car.position.x;
				lastPositionY = car.position.y;
			}
			// The frame that finds a new car only resets the baseline, so the jump to its position
			// does not shift the layers.
			return;
		}


		float difX = car.position.x  - lastPositionX;
		float difY = car.position.y  - lastPositionY;
		lastPositionX =  car.position.x ;
		lastPositionY = car.position.y;

		// Example: if the car moves 1.6 right and 0.8 up, layer2 moves 1 right and 0.1 up, so it
		// falls behind more slowly than the scenery would.
		layer2.position += new Vector3 (difX /  1.6f ,difY / 8, 0);
		layer3.position += new Vector3 (difX /  1.4f, difY / 6, 0);
		layer4.position += new Vector3 (difX / 1.3f, difY / 6, 0);
		layer5.position += new Vector3 (difX  / 1.2f,difY / 6, 0);
		layer6.position += new Vector3 (difX  / 1.1f, difY / 7, 0);



	}


	/// <summary>
	/// Reloads the current scene and leaves timeScale unchanged.
	/// </summary>
	public void Reset(){
		Application.LoadLevel (Application.loadedLevel);

	}
}
