/*
 * A coin touched by a Player-tagged collider adds one coin through GameManager.Instance, then
 * flies toward the coin counter near the top of the screen and is destroyed on arrival.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	private bool move;
	Vector3 velocity = Vector3.zero;

	void Update(){
		if(move == false)
			return;

		Camera cam = FindObjectOfType<Camera> ();

		// The target is recomputed from the camera every frame, so it tracks the counter while the
		// camera moves.
		Vector3 destination = cam.ScreenToWorldPoint(new Vector3(Screen.width / 2.15f,Screen.height * 0.95f, 0));

		transform.position = Vector3.MoveTowards (transform.position, destination,20*Time.deltaTime);

		if (Vector3.Distance (destination, transform.position) < 0.01f) {
			Destroy (gameObject);
		}







	}


	void OnTriggerEnter2D( Collider2D other ){
	
		if (other.tag == "Player") {
			move = true;

			// Removing the collider keeps the flying coin from triggering again.
			Destroy (GetComponent<BoxCollider2D> ());
			GameManager.Instance.AddCoins (1);
		}
	}


}
