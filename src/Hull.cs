/*
 * Makes a rigidbody float and resist sideways motion like a sailing hull, with the water surface
 * taken as the plane y = 0. Start must run before FixedUpdate, because it builds the seven hull
 * points and the spring and damper constants that UpdateHull reads. In each physics step the code
 * resets the inertia tensor, then pulls each hull point toward y = 0 with a spring and damper. It
 * also adds a torque for the keel's weight and a sideways force and torque from the dagger board
 * while that board is below the surface.
 */
using UnityEngine;

public class Hull : MonoBehaviour {

	public float middleLineDepth;
	public float sideLineDepth;
	public float boatWidth;
	public float boatLength;
	public float floatingLine;
	public float dampingRate;
	public float hullMass;
	private float springStrength;
	private float damperStrength;
	private Vector3[] hullRelativePositions;
	private Vector3[] hullReactionForces;
	private Vector3[] hullApplicationPoints;

	//Dagger board
	public Vector3 daggerBoardRelativePosition;
	public float daggerBoardLiftCoeff;
	private Vector3 daggerBoardForce;
	private Vector3 daggerBoardTorque;
	private Vector3 daggerBoardApplicationPoint;

	//Keel
	public float keelMass;
	public Vector3 keelRelativePosition;
	private Vector3 keelForce;
	private Vector3 keelTorque;
	private Vector3 keelApplicationPoint;

	//Boat
	public float cylinderLength;
	public float cylinderRadius;

	/// <summary>
	/// Draws the same seven hull points that Start builds in green, the dagger board point in red
	/// and the keel point in blue, only while the object is selected in the editor.
	/// </summary>
	void OnDrawGizmosSelected(){
		Vector3[] positions = new Vector3[7];
		positions[0] = new Vector3(0, middleLineDepth, 0);
		positions[1] = new Vector3(0, middleLineDepth, 0.5f * boatLength);
		positions[2] = new Vector3(0, middleLineDepth, -0.5f * boatLength);
		positions[3] = new Vector3(0.5f * boatWidth, sideLineDepth, 0.25f * boatLength);
		positions[4] = new Vector3(0.5f * boatWidth, sideLineDepth, -0.25f * boatLength);
		positions[5] = new Vector3(-0.5f * boatWidth, sideLineDepth, 0.25f * boatLength);
		positions[6] = new Vector3(-0.5f * boatWidth, sideLineDepth, -0.25f * boatLength);
		Gizmos.color = Color.green;
		for(int i =0; i< positions.Length; i++){
			Gizmos.DrawSphere(transform.position + transform.rotation * positions[i], 0.05f);
		}
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position + daggerBoardRelativePosition, 0.05f);
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(transform.position + keelRelativePosition, 0.05f);

	}

	// Use this for initialization
	void Start () {
		// Computing relative positions
		hullRelativePositions = new Vector3[7];
		// The points are the centre, bow and stern on the middle line at middleLineDepth, plus
		// four side points at half the width and a quarter of the length forward and aft, at
		// sideLineDepth.
		hullRelativePositions[0] = new Vector3(0, middleLineDepth, 0);
		hullRelativePositions[1] = new Vector3(0, middleLineDepth, 0.5f * boatLength);
		hullRelativePositions[2] = new Vector3(0, middleLineDepth, -0.5f * boatLength);
		hullRelativePositions[3] = new Vector3(0.5f * boatWidth, sideLineDepth, 0.25f * boatLength);
		hullRelativePositions[4] = new Vector3(0.5f * boatWidth, sideLineDepth, -0.25f * boatLength);
		hullRelativePositions[5] = new Vector3(-0.5f * boatWidth, sideLineDepth, 0.25f * boatLength);
		hullRelativePositions[6] = new Vector3(-0.5f * boatWidth, sideLineDepth, -0.25f * boatLength);

		//Initializing arrays
		hullApplicationPoints = new Vector3[7];
		hullReactionForces = new Vector3[7];

		//Computing constants
		float waterReturn = 7 * floatingLine - 3 * middleLineDepth - 4 * sideLineDepth;
		float totalMass = hullMass + keelMass;
		// The spring force then balances the weight of hull plus keel at that height; a zero or
		// negative waterReturn turns the spring off instead of dividing by it.
		springStrength = waterReturn <= float.Epsilon ? 0 : (Physics.gravity.magnitude * totalMass / waterReturn);
		damperStrength = dampingRate * totalMass;
	}


	void FixedUpdate () {
		// The three force steps only add forces and torques for this step and read velocities that
		// these calls do not change, so their relative order does not alter the result.
		UpdateInertia();
		UpdateHull();
		UpdateKeel();
		UpdateDaggerBoard();
	}

	void UpdateInertia(){
		//All three components of the inertia tensor approximate the ones of a cylinder that represents the boat
		float xComponent = rigidbody.mass * (cylinderRadius * cylinderRadius / 4 + cylinderLength * cylinderLength * 0.8333f);
		float yComponent = xComponent; // both y- and x-component are the same because we assume cylinder has infinitely small diameter
		float zComponent = rigidbody.mass * cylinderRadius * cylinderRadius / 2;
		rigidbody.inertiaTensor = new Vector3(xComponent, yComponent, zComponent);
	}

	void UpdateHull(){
		for(int i = 0; i< hullRelativePositions.Length; i++){
			Vector3 relativePosition = hullRelativePositions[i];
			// Only x and z follow the hull's rotation; the depth is added straight onto world y
			// below, so each point's depth stays vertical when the boat rolls or pitches.
			relativePosition.y = 0.0f;

			hullApplicationPoints[i] = transform.TransformPoint(relativePosition);
			hullApplicationPoints[i].y += hullRelativePositions[i].y;

			Vector3 velocity = rigidbody.GetPointVelocity(hullApplicationPoints[i]);
			Vector3 upward = Vector3.up;

			// The offset is positive when the point is below y = 0 and is not clamped, so a point
			// above the surface is pulled down.
			float offset = -hullApplicationPoints[i].y;
			
			//Computing the spring force. We try to get the offset to 0
			Vector3 springForce = springStrength * offset * upward;

			//Computing the damping force. We multiply the velocity by the constant
			Vector3 damper = Vector3.zero;
			float velocityAlongUp = Vector3.Dot(velocity, upward); 
			// Damping acts only on the point's vertical speed; for example, 0.5 m/s upward with
			// damperStrength 20 gives 10 N downward.
			damper = -damperStrength * velocityAlongUp * upward;

			//Total reaction force
			hullReactionForces[i] = springForce + damper;

			//Adding the reaction force
			rigidbody.AddForceAtPosition(hullReactionForces[i], hullApplicationPoints[i]);
		}
	}

	void UpdateKeel(){
		//WEIGHT
		keelApplicationPoint = transform.TransformPoint(keelRelativePosition);
		// The keel adds only a torque, as if its weight acted at the keel point; its vertical
		// share comes only through the keel mass counted in springStrength.
		keelForce = keelMass * Physics.gravity;
		keelTorque = Vector3.Cross(keelApplicationPoint - rigidbody.worldCenterOfMass, keelForce);
		rigidbody.AddTorque(keelTorque);

	}

	void UpdateDaggerBoard(){
		//LIFT
		daggerBoardApplicationPoint = transform.TransformPoint(daggerBoardRelativePosition);
		float depth = -daggerBoardApplicationPoint.y;
		if(depth > 0){
			//Only compute when in water

			//We compute the derivative of (position - center of mass)
			Vector3 daggerBoardVelocity = Vector3.Cross(rigidbody.angularVelocity, daggerBoardApplicationPoint - rigidbody.worldCenterOfMass) + rigidbody.velocity;
			//Computing velocity along sideways 
			float sidewayVelocity = Vector3.Dot(daggerBoardVelocity, transform.right);
			// The force grows with the square of the sideways speed and opposes it; for example, a
			// coefficient of 10 and 2 m/s to the right give 40 N to the left.
			daggerBoardForce = -daggerBoardLiftCoeff * sidewayVelocity * Mathf.Abs(sidewayVelocity) * transform.right;
			daggerBoardTorque = Vector3.Cross(daggerBoardApplicationPoint - rigidbody.worldCenterOfMass, daggerBoardForce);
		
		} else {
			// Above the surface the board gives nothing, and the stored force and torque are
			// cleared so they do not keep the last underwater values.
			daggerBoardForce = Vector3.zero;
			daggerBoardTorque = Vector3.zero;
		}
		// AddForce acts at the centre of mass, so adding the cross-product torque as well gives
		// the same effect as applying the force at the board point.
		rigidbody.AddForce(daggerBoardForce);
		rigidbody.AddTorque(daggerBoardTorque);
	}

}
