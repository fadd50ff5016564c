using UnityEngine;
using utils;

public class Rudder : MonoBehaviour {
	public float angle { get; set; }
	public Vector3 relativePosition;
	public float liftCoeff;
	public AnimationCurve maxAngle;


	void OnDrawGizmosSelected(){
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position + transform.rotation * relativePosition, 0.05f);
	}

	void FixedUpdate () {
		Vector3 applicationPoint = transform.TransformPoint(relativePosition);
		//Getting real angle
		float signedRealAngle = MathHelper.DegToRad(angle);
		Vector3 upLocal = Mathf.Cos(signedRealAngle) * transform.right + Mathf.Sin(signedRealAngle) * transform.forward;

		//We compute the derivative of (position - center of mass)
		Vector3 rudderVelocity = Vector3.Cross(rigidbody.angularVelocity, applicationPoint - rigidbody.worldCenterOfMass) + rigidbody.velocity;
		//We take the norm along the local up
		float sidewayVelocity = Vector3.Dot(rudderVelocity, upLocal);

		//We use a C' function to compute the lift at distance of with respect to center of mass
		Vector3 rudderForce = -liftCoeff * sidewayVelocity * Mathf.Abs(sidewayVelocity) * upLocal;
		Vector3 rudderTorque = Vector3.Cross(applicationPoint - rigidbody.worldCenterOfMass, rudderForce);
		rigidbody.AddForce(rudderForce);

		rigidbody.AddTorque(rudderTorque);
	}
}
