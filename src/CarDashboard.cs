/*
 * Drives three dashboard needles from the car's state. Start records each needle's initial z
 * rotation as its zero point, and every physics step eases each needle toward that zero plus an
 * offset from CarScript values.
 */
using UnityEngine;

public class CarDashboard : MonoBehaviour {

	public Transform speedNeedle;

	public Transform rpmNeedle;

	public Transform fuelNeedle;

	public float speedNeedleCaliberation;

	public float rpmNeedleCaliberation;

	public float fuelNeedleCaliberation;

	public CarScript carScript;

	// Use this for initialization
	void Start () {
		
		speedNeedleCaliberation = speedNeedle.transform.localEulerAngles.z;
		rpmNeedleCaliberation  = rpmNeedle.transform.localEulerAngles.z;
		fuelNeedleCaliberation = fuelNeedle.transform.localEulerAngles.z;
		
		
	}
	

	void FixedUpdate(){
		// Until a CarScript exists the needles stay put, and the step that finds one does not move
		// them.
		if (carScript == null) {
			carScript = FindObjectOfType<CarScript>();
			return;
		}

		rpmNeedle.localEulerAngles = new Vector3 (0, 0,
			                             Mathf.LerpAngle (rpmNeedle.localEulerAngles.z,
				                             rpmNeedleCaliberation + (carScript.engineRPM * -200),
				                             Time.fixedDeltaTime));

		// Example: a velocity of 9 targets (9/18)*-270 = -135 degrees from the speed zero point.
		speedNeedle.localEulerAngles = new Vector3 (0, 0,
			Mathf.LerpAngle (speedNeedle.localEulerAngles.z,
				speedNeedleCaliberation + (carScript.velocity / 18) * -270,
				Time.fixedDeltaTime / 2));

		fuelNeedle.localEulerAngles = new Vector3 (0, 0,
			Mathf.LerpAngle (fuelNeedle.localEulerAngles.z,
				fuelNeedleCaliberation + (1- (carScript.fuel / 100)) * 170,
				Time.fixedDeltaTime / 2));
		
		
	}
}
