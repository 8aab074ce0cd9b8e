/*
 * Player contact removes this pickup and adds 100 fuel, which CarScript caps at 100.
 */
using UnityEngine;

public class FuelScript : MonoBehaviour {


	void OnTriggerEnter2D( Collider2D other ){

		if (other.tag == "Player") {
			Destroy (gameObject, 0f);
			FindObjectOfType<CarScript>().fuel += 100f;

		}
	}


}
