/*
 * Drives the player car. Upgrade levels stored in PlayerPrefs choose grip, suspension, engine
 * power and turbo values. Button callbacks set press flags, and FixedUpdate turns them into
 * back-wheel motor speed or air-spin torque. FixedUpdate also burns fuel, plays drift smoke and
 * engine sound, and on empty fuel stops the wheel and shows the fuel-over screen through
 * GameManager's GUI objects.
 */
using UnityEngine;

public class CarScript : MonoBehaviour {


	public PhysicsMaterial2D tyres;

	/// <summary>
	/// These four tables are indexed by stored upgrade levels, so the engine, turbo, grip and
	/// suspension keys must hold values from 0 to 9.
	/// </summary>
	private float[] accelrations = new float[10]{10000, 10500, 11000, 11500, 12000, 
		12500, 13000, 13500, 14000, 15000};
	private float[] power = new float[10]{10000, 10500, 11000, 11500, 12000, 12500, 
		13000, 13500, 14000, 15000};
	private float[] grip = new float[10]{1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f, 1.7f, 1.8f, 1.9f, 2.0f};
	private float[] suspensions = new float[10]{8, 7.5f, 7, 6.5f, 6.2f, 6.0f, 5.8f, 5.5f, 5.2f, 5.0f};

	public ParticleSystem particles;

	public CircleCollider2D backWheelCollider;

	public Transform centerOfMass;

	private AudioSource audioSource;

	public WheelJoint2D backWheelJoint;
	public WheelJoint2D frontWheelJoint;

	public float acceleration = 2f;

	public float jointLinearSpeed;

	public float maxAcceleration = 6000;

	public float speed;

	public int currentGear;

	public float engineRPM;

	private Rigidbody2D physicsBody;

	private float torqueDir;

	private bool acceleratePressed;
	private bool reversePressed;

	public GameManager manager;
	public Vector2 velocity2;
	public float velocity;
	public float fuel = 100;

	/// <summary>
	/// Clears both press flags so the car does not keep driving from a held button after the
	/// fuel-over or crash screen.
	/// </summary>
	public void Refuel(){
		
		Time.timeScale = 1;

		fuel = 100;

		if (manager == null)
			manager = FindObjectOfType<GameManager>();
			
		manager.fuelOver.SetActive(false);
		manager.crashGUI.SetActive(false);
		manager.playGUI.SetActive(true);

		acceleratePressed = false;
		reversePressed = false;
	}

	// Use this for initialization
	void Start () {
		tyres.friction = grip[PlayerPrefs.GetInt ("grip")];

		JointSuspension2D suspension;
		suspension = new JointSuspension2D();
		suspension.angle = 90;
		suspension.dampingRatio = 0.4f;
		suspension.frequency = suspensions [PlayerPrefs.GetInt ("suspension")];

		backWheelJoint.suspension = suspension;
		// JointSuspension2D is a struct, so the back joint keeps the copy with angle 90 and only
		// the front joint gets 115.
		suspension.angle = 115;
		frontWheelJoint.suspension = suspension;
		
		Time.timeScale = 1;

		manager =  FindObjectOfType<GameManager>();
		manager.fuelOver.SetActive(false);
		manager.crashGUI.SetActive(false);
		manager.playGUI.SetActive(true);

		audioSource = gameObject.GetComponent<AudioSource> ();

		physicsBody = gameObject.GetComponent<Rigidbody2D> ();
		physicsBody.centerOfMass = centerOfMass.localPosition;

		AdsManager.HideBanner ();
	}


	
	public void Accelerate(){
		acceleratePressed = true;
		// Seeding speed from the wheel's current spin makes the ramp start from the present motion
		// instead of from zero.
		speed = -backWheelJoint.jointSpeed;

	}

	public void Deccelerate(){
		
		reversePressed = true;
		speed = -backWheelJoint.jointSpeed;


	}

	public void AcceleratorReleased(){
		acceleratePressed = false;
	}

	public void ReverseReleased(){
		reversePressed = false;
	}

	void GameOver(){
		manager.fuelOver.SetActive(true);
		AdsManager.ShowAdmobInterstitial ();
	}


	// Update is called once per frame
	void FixedUpdate () {
	
		if (fuel > 100)
			fuel = 100;
		//Calculate JointVelocity
		bool grounded = IsGrounded ();

		// Radius times angular speed in radians gives the rim speed. For example, a radius of 0.5
		// at 360 deg/s gives 0.5*6.283*0.8 ≈ 2.51.
		jointLinearSpeed = Mathf.Abs (backWheelCollider.radius * (backWheelJoint.jointSpeed * Mathf.Deg2Rad)) * 0.8f;
		velocity = physicsBody.velocity.magnitude;
		engineRPM = Mathf.Abs (backWheelJoint.jointSpeed / maxAcceleration);

		velocity2 = physicsBody.velocity;
		// Example: a velocity of 15 gives a pitch of 0.4 + 0.5 = 0.9.
		audioSource.pitch = 0.4f + velocity / 30;

		//Drift smoke
		if ((Mathf.Abs (jointLinearSpeed - velocity) > 0.7f) && grounded) {

			if (!particles.isPlaying) {
				
				particles.GetComponent<AudioSource> ().Play ();
				particles.Play ();
			}
		} else {
			particles.Stop ();
			particles.GetComponent<AudioSource> ().Stop ();
		}
	

		if (manager.crashGUI.activeInHierarchy ||
		    manager.pauseGUI.activeInHierarchy || manager.fuelOver.activeInHierarchy) {

			audioSource.volume = 0;

		} else {
			audioSource.volume = 0.8f;

		}

		// Hiding playGUI is what stops driving input. The fuel-out branch hides it, so later steps
		// return here and do not start the game-over again.
		if(!manager.playGUI.activeInHierarchy)
			return;

		//Fuel Check
		if (fuel <= 0) {

			if (!manager.playGUI.activeInHierarchy) {
				return;

			}

			// The motor is driven at speed 0 so the wheel brakes, and GameOver shows the fuel-over
			// screen 4 seconds later.
			JointMotor2D motor = backWheelJoint.motor;
			motor.maxMotorTorque = maxAcceleration;
			backWheelJoint.useMotor = true;
			motor.motorSpeed = 0;
			backWheelJoint.motor = motor; 
			manager.playGUI.SetActive(false);
			Invoke ("GameOver", 4f);
			return;
		
		}


		// Full engine and turbo values apply below speed 5. Above it, maxAcceleration drops to a
		// fifth and acceleration to a tenth, which limits top-end pull.
		if (velocity < 5) {

			maxAcceleration = power [PlayerPrefs.GetInt ("engine")];
			acceleration = accelrations [PlayerPrefs.GetInt ("turbo")];
		

		} else {
			maxAcceleration = power [PlayerPrefs.GetInt ("engine")] / 5;
			acceleration = accelrations [PlayerPrefs.GetInt ("turbo")] / 10;
			
		}


		// Fuel burns at 4 units per second while moving faster than 1, so a full tank of 100 lasts
		// 25 seconds of driving.
		float fuelConsumed = Time.fixedDeltaTime * 4f;
		if (velocity > 1f) {
			fuel -= fuelConsumed;
		}
	  




		if (reversePressed)
			torqueDir = -1;
		else if (acceleratePressed)
			torqueDir = 1;
		else 
			torqueDir = 0;
		//Gravity Torque
		float gravityTorque = grounded ? 0 : 40;
		//Torque Control
		if (torqueDir != 0) {

			physicsBody.AddTorque (Mathf.PI * torqueDir * gravityTorque);

		} else {
			physicsBody.AddTorque (0);
		}

		if (reversePressed && grounded) {

			// Reverse ramps twice as fast as forward and is capped at half of maxAcceleration.
			if (speed > -maxAcceleration/2) {
				speed -= acceleration * Time.fixedDeltaTime * 2;
				
				
			} else {
				speed = -maxAcceleration/2f;
			}

			JointMotor2D motor = backWheelJoint.motor;
			motor.maxMotorTorque = maxAcceleration;
			backWheelJoint.useMotor = true;
			// The motor speed is the negated speed, matching how speed was read from -jointSpeed
			// in Accelerate and Deccelerate.
			motor.motorSpeed = -speed;
			backWheelJoint.motor = motor; 
			
		} else if (acceleratePressed && grounded) {

			// Example: acceleration 10000 with a 0.02 fixed step adds 200 per step until speed
			// reaches maxAcceleration.
			if (speed < maxAcceleration) {
				speed += acceleration * Time.fixedDeltaTime;
				
			} else {
				speed = maxAcceleration;
			}

			JointMotor2D motor = backWheelJoint.motor;
			motor.maxMotorTorque = maxAcceleration;
			backWheelJoint.useMotor = true;
			motor.motorSpeed = -speed;
			backWheelJoint.motor = motor; 
		    
		} else if (grounded) {
			
			// With no button pressed on the ground, the motor is switched off so the wheel rolls
			// freely, while speed decays at half the acceleration rate.
			speed = Mathf.MoveTowards(speed, 0, Time.fixedDeltaTime * acceleration / 2);
			JointMotor2D motor = backWheelJoint.motor;
			motor.maxMotorTorque = maxAcceleration;
			backWheelJoint.useMotor = false;
		}

	}

	/// <summary>
	/// Reads the flag kept by the BackWheel component on the same object as the back wheel
	/// collider.
	/// </summary>
	private bool IsGrounded(){

		return backWheelCollider.GetComponent<BackWheel> ().isGrounded;

	}







}
