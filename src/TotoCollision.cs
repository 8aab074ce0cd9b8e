/*
 * On its first collision, detaches the rider by destroying three joints, shows the totoDown
 * object, and removes this component so the sequence runs once.
 */
using UnityEngine;

public class TotoCollision : MonoBehaviour {

	public HingeJoint2D totoBodyJoint;
	public SliderJoint2D totoHandJoint;
	public HingeJoint2D helmetJoint;


	void OnCollisionEnter2D( Collision2D coll){

		foreach (ContactPoint2D hit in coll.contacts) {

		if(totoBodyJoint != null){
			Destroy(totoBodyJoint);
			Destroy(totoHandJoint);
			Destroy(helmetJoint);
			FindObjectOfType<GameManager>().totoDown.SetActive(true);
			Destroy(this);
		}
		break;
		}
	}
	
	

}
