// Stand-in for the Unity engine's 2D physics (UnityEngine): no solver; a body moves by its velocity and turns
// by its angular speed, a wheel joint with its motor on turns at the motor's speed; contacts come from the host.

namespace UnityEngine {

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public Vector2 centerOfMass;
		float angularVelocity;

		// Unit inertia.
		public void AddTorque (float torque) { angularVelocity += torque * Time.fixedDeltaTime; }

		internal override void Step (float dt) {
			transform.position += (Vector3)velocity * dt;
			transform.localEulerAngles += new Vector3 (0, 0, angularVelocity * dt);
		}
	}

	public struct JointMotor2D {
		public float motorSpeed;
		public float maxMotorTorque;
	}

	public struct JointSuspension2D {
		public float angle;
		public float dampingRatio;
		public float frequency;
	}

	public class WheelJoint2D : Component {
		public JointMotor2D motor;
		public bool useMotor;
		public JointSuspension2D suspension;
		public float jointSpeed;

		internal override void Step (float dt) {
			if (useMotor)
				jointSpeed = motor.motorSpeed;
		}
	}

	public class HingeJoint2D : Component { }
	public class SliderJoint2D : Component { }

	public class PhysicsMaterial2D : Object {
		public float friction;
	}

	public class Collider2D : Component { }
	public class BoxCollider2D : Collider2D { }

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
	}

	public struct ContactPoint2D { }

	public class Collision2D {
		public GameObject gameObject;
		public ContactPoint2D[] contacts;
	}
}
