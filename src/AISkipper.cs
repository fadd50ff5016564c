/*
 * Drives an AI-controlled competitor. Each frame it first forecasts where the boat's stem will be
 * a moment ahead, then advances a looping behaviour sequence. That sequence follows the course
 * while no opponent with priority is close, and switches to steering clear of the player's boat
 * when one is. Start builds the AISkills from the competitor's polar plus the editor skill
 * settings. Start must run before the behaviours are created, because they read skills and
 * forecastedPosition from this component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using game.ai.behaviour;
using game.ai.behaviour.sailing;
using game.ai.behaviour.sailing.checkpoint;
using game.race.sailing;
using utils;

/// <summary>
/// Class in charge of the competitor by using the sailboat object to control it and follows a set of behaviour for AI purpose.
/// </summary>
[RequireComponent(typeof(Competitor))]
public class AISkipper : MonoBehaviour
{
	/// <summary>
	/// Reset uses these as default opponent thresholds: 10 for the secure distance and 15 for the
	/// unsecure one.
	/// </summary>
	private const float BUOY_TURN_ZONE_RADIUS = 10;
	private const float WAIT_START_DISTANCE_TO_STARTLINE = 15;
	private const float APPROACH_DISTANCE = 30;

	/// <summary>
	/// Editor-tunable values. The two heading errors are added to the polar's optimal tack and gybe
	/// angles in Start; the rest are copied into AISkills as they are.
	/// </summary>
	[Serializable]
	public class SkillSettings
	{
		public float tackHeadingError;
		public float gybeHeadingError;
		public float steeringTime;
		public float secureDistanceToOpponentsThreshold;
		public float unsecureDistanceToOpponentsThreshold;
		public float minDistanceToMark;
		public float maneuveringDistance;
	}
	
	/// <summary>
	/// Seconds ahead used by ComputePositionForecast to project the stem position along the turned
	/// velocity.
	/// </summary>
	public float forecastDuration = 2;
	public string onlineLogoURL;
	public SkillSettings skillSettings;
	
	private game.ai.AISkills _skills;
	private Competitor _competitor;
	private Vector3 _forecastedPosition;
	private AIBehaviour _behaviour;
	
	public game.ai.AISkills skills
	{
		get
		{
			return _skills;
		}
	}
	
	public Competitor competitor
	{
		get
		{
			return _competitor;
		}
	}
	
	public SailBoat sailBoat
	{
		get
		{
			if (_competitor == null) return null;
			return _competitor.sailBoat;
		}
	}
		
	public Vector3 forecastedPosition
	{
		get
		{
			return _forecastedPosition;
		}
	}

	/// <summary>
	/// The secure default (10) is smaller than the unsecure default (15). This gap gives the
	/// avoidance switch in Start its hysteresis.
	/// </summary>
	private void Reset()
	{
		skillSettings.gybeHeadingError = 0;
		skillSettings.tackHeadingError = 0;
		skillSettings.steeringTime = 0.125f;
		skillSettings.secureDistanceToOpponentsThreshold = BUOY_TURN_ZONE_RADIUS;
		skillSettings.unsecureDistanceToOpponentsThreshold = WAIT_START_DISTANCE_TO_STARTLINE;
		skillSettings.minDistanceToMark = 0.5f;
		skillSettings.maneuveringDistance = 5;
	}

	#region MonoBehaviour
	
	private void Awake()
	{
		_competitor = GetComponent<Competitor>();
	}
	
	private void Start()
	{
		Polar polar = _competitor.polar;
		Course course = GameManager.instance.race.course;
		game.RaceStartMode raceStartMode = GameManager.instance.raceStartMode;
		
		// Built once, so later edits to skillSettings have no effect. For example, an optimal tack
		// angle of 45 plus a tackHeadingError of 5 gives a tackAngle of 50.
		_skills = new game.ai.AISkills(polar.optimalTackAngle + skillSettings.tackHeadingError, polar.optimalGybeAngle + skillSettings.gybeHeadingError, skillSettings.steeringTime, skillSettings.secureDistanceToOpponentsThreshold, skillSettings.unsecureDistanceToOpponentsThreshold, skillSettings.minDistanceToMark, skillSettings.maneuveringDistance);
		
		// A ConditionalBehaviour returns true when its condition fails, which moves the sequence
		// on. Course following runs until a priority opponent comes within 10 (default). Avoidance
		// never finishes by itself, so it lasts until no priority opponent is within 15. The
		// sequence then loops back to the same FollowCourseBehaviour instance, which keeps its
		// course progress.
		_behaviour = new BehaviourSequence(new List<AIBehaviour>
		{
			new ConditionalBehaviour(NoDangerousOpponent, new FollowCourseBehaviour(this, course, raceStartMode)),
			new ConditionalBehaviour(HasToAvoidDangerousOpponent, new AvoidOpponentBehaviour(this))
		}, BehaviourSequence.LoopForever);
	}
	
	private void Update()
	{
		// Runs before the behaviours so that they steer against this frame's forecast.
		ComputePositionForecast();
		_behaviour.Update();
	}
	
	#endregion

	/// <summary>
	/// Compute in advance the position of the sailboat based on velocity and rotation
	/// </summary> 
	private void ComputePositionForecast()
	{
		// Angular velocity in rad/s is converted to degrees and used as one second of turning. For
		// example, a yaw of 0.1 rad/s (about 5.7°) applied to a 4 m/s forward velocity, with
		// forecastDuration 2, puts the point 8 m from the stem on a heading turned by about 5.7°.
		Quaternion rotationForecast = Quaternion.Euler(_competitor.rigidbody.angularVelocity * Mathf.Rad2Deg);
		Vector3 velocityForecast = rotationForecast * sailBoat.velocity;
		_forecastedPosition = sailBoat.stemPosition + velocityForecast * forecastDuration;
	}
	
	private bool NoDangerousOpponent()
	{
		return GetDangerousOpponent(_skills.secureDistanceToOpponentThreshold) == null;
	}

	private bool HasToAvoidDangerousOpponent()
	{
		return GetDangerousOpponent(_skills.unsecureDistanceToOpponentThreshold) != null;
	}

	/// <summary>
	/// Returns the first competitor in the race list that is not this one, is nearer than
	/// maxDistance, and has priority. Returns null if none qualifies.
	/// </summary>
	private Competitor GetDangerousOpponent(float maxDistance)
	{
		List<Competitor> competitors = GameManager.instance.race.competitors;
		
		for (int i = 0; i < competitors.Count; i++)
		{
			Competitor opponent = competitors[i];
			// The nearer of two distances counts: the run along this boat's heading to where the
			// two heading lines cross, and the straight-line distance between the boats.
			if (opponent != _competitor && Mathf.Min(GetDistanceBeforeImpact(opponent), Vector3.Distance(transform.position, opponent.transform.position)) < maxDistance && CompetitorHasPriority(opponent, GameManager.instance.wind))
			{
				return opponent;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// A boat counts as on starboard tack when its right vector points against or across the wind's
	/// forward vector (dot product at most zero).
	/// </summary>
	private bool CompetitorHasPriority(Competitor competitor, Wind wind)
	{
		// As the referee: on different tacks the starboard-tack boat, on the same tack the leeward boat
		bool starboardTack = Vector3.Dot(competitor.transform.right, wind.transform.forward) <= 0;
		if (starboardTack != Vector3.Dot(transform.right, wind.transform.forward) <= 0) return starboardTack;
		// Same tack: the opponent has priority when its offset from this boat points along the
		// wind's forward vector, which makes it leeward.
		return Vector3.Dot(competitor.transform.position - transform.position, wind.transform.forward) > 0;
	}
	
	/// <summary>
	/// Intersects the two heading lines flattened onto the XZ plane and returns the distance from
	/// this boat to the crossing point.
	/// </summary>
	private float GetDistanceBeforeImpact(Competitor competitor)
	{
		Vector2 start1 = new Vector2(transform.position.x, transform.position.z);
		Vector2 direction1 = new Vector2(transform.forward.x, transform.forward.z).normalized;
		
		Vector2 start2 = new Vector2(competitor.transform.position.x, competitor.transform.position.z);
		Vector2 direction2 = new Vector2(competitor.transform.forward.x, competitor.transform.forward.z).normalized;
		
		Vector2 intersect;
		if (MathHelper.VectorsIntersect(start1, direction1, start2, direction2, out intersect))
		{
			return Vector2.Distance(start1, intersect);
		}
		// MaxValue makes Mathf.Min in GetDangerousOpponent fall back to the straight-line
		// distance.
		return float.MaxValue;
	}

	/// <summary>
	/// Draws 20-unit rays from the forecast point at plus and minus the gybe angle (yellow) and the
	/// tack angle (green). The rays are rotated about the wind's up axis from the direction
	/// opposite the wind's forward vector.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (sailBoat == null) return;

		// Compute arrows origin
		Vector3 origin = _forecastedPosition;

		// Draw usefull info
		Transform windTransform = GameManager.instance.wind.transform;
		Vector3 opposedWindDirection = -windTransform.forward.normalized;
		Vector3 windUp = windTransform.transform.up;
		Debug.DrawRay(origin, 20 * (Quaternion.AngleAxis(_skills.gybeAngle, windUp) * opposedWindDirection), Color.yellow);
		Debug.DrawRay(origin, 20 * (Quaternion.AngleAxis(-_skills.gybeAngle, windUp) * opposedWindDirection), Color.yellow);
		Debug.DrawRay(origin, 20 * (Quaternion.AngleAxis(_skills.tackAngle, windUp) * opposedWindDirection), Color.green);
		Debug.DrawRay(origin, 20 * (Quaternion.AngleAxis(-_skills.tackAngle, windUp) * opposedWindDirection), Color.green);

		DebugHelper.color = Color.green;
		DebugHelper.DrawCircle(_forecastedPosition, 0.5f);
		
		if (_behaviour != null) _behaviour.DrawDebug();
	}
}
