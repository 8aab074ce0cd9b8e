/*
 * Sets isGrounded while this wheel touches an object tagged ground, and clears it when contact
 * with any collider ends, whatever that collider's tag.
 */
using UnityEngine;

public class BackWheel : MonoBehaviour {

	public  bool isGrounded;

	void OnCollisionEnter2D( Collision2D coll  ){
	
		if (coll.gameObject.tag == "ground") {
			isGrounded = true;
		}
	}

	void OnCollisionStay2D( Collision2D coll  ){
		
		if (coll.gameObject.tag == "ground") {
			isGrounded = true;
		}
	}


	

	void OnCollisionExit2D( Collision2D coll  ){
		
		
			isGrounded = false;
		
		
	}


}
