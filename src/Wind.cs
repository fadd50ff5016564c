/*
 * Makes the wind drift. Every speedChangePeriod seconds a new target speed within baseSpeed ±
 * maxSpeedBias is drawn. Every directionChangePeriod seconds a new random rotation offset from the
 * starting orientation is drawn. Both are eased in with an ease-in-out curve. When the race
 * finishes, drawing new speeds stops and the speed eases down to 0.05; a race start allows drawing
 * again. SetOptimality pushes a 0–1 value into each child's material and stretches the object
 * along Z by how far the current speed exceeds baseSpeed.
 */
using System;
using game.services;
using UnityEngine;

public class Wind : MonoBehaviour
{
	public float baseSpeed = 1.0f;
	public float maxSpeedBias = 0.0f;
	public float speedChangePeriod;
	public Vector3 maxDirectionBias = Vector3.zero;
	public float directionChangePeriod;	

	private float _startSpeed;
	private float _targetSpeed;
	private float _currentSpeed;
	private float _lastSpeedChangeTime;
	
	private Quaternion _baseRotation;
	private Quaternion _startRotation;
	private Quaternion _targetRotation;
	private float _lastDirectionChangeTime;

	/// <summary>
	/// Blend runs from 0 at the start of a period to 1 at its end, with slow ends.
	/// </summary>
	private AnimationCurve _animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	private bool _raceFinished;
	private Transform[] _children;

	public float speed
	{
		get
		{
			return _currentSpeed;
		}
	}

	#region MonoBehaviour
	
	private void Awake()
	{
		// Every random target is an offset from this captured orientation, so the direction does
		// not wander further over time.
		_baseRotation = transform.rotation;
		ServiceRepository.GetService<RaceService>().raceStartedEvent += OnRaceStarted;
		ServiceRepository.GetService<RaceService>().raceFinishedEvent += OnRaceFinished;
		// Includes this object's own transform as well as all children.
		_children = GetComponentsInChildren<Transform>();
	}
	
	private void Start()
	{
		float currentTime = Time.time;
		
		_lastSpeedChangeTime = currentTime;
		_lastDirectionChangeTime = currentTime;
		
		_startSpeed = baseSpeed;
		_targetSpeed = baseSpeed;
		
		_startRotation = _baseRotation;
		_targetRotation = _baseRotation;
	}
	
	private void Update()
	{
		float currentTime = Time.time;
		UpdateSpeed(currentTime);
		UpdateRotation (currentTime);
	}
	
	private void OnDestroy()
	{
		ServiceRepository.GetService<RaceService>().raceStartedEvent -= OnRaceStarted;
		ServiceRepository.GetService<RaceService>().raceFinishedEvent -= OnRaceFinished;
	}
	
	#endregion
	
	#region event handler
	
	private void OnRaceStarted()
	{
		_raceFinished = false;
	}

	private void OnRaceFinished()
	{
		_raceFinished = true;
		_targetSpeed = 0.05f;
		// Easing starts from the current speed, so the slow-down to 0.05 takes one
		// speedChangePeriod without a jump. No new target is drawn while finished, so the speed
		// stays at 0.05.
		_startSpeed = _currentSpeed;
		_lastSpeedChangeTime = Time.time;
	}
	
	#endregion
	
	#region private
	
	private void UpdateSpeed(float currentTime)
	{
		float timeElapsed = currentTime - _lastSpeedChangeTime;
		
		if (!_raceFinished
			&& timeElapsed >= speedChangePeriod)
		{
			// Bias is uniform in [-1, 1]. For example, baseSpeed 5, maxSpeedBias 2 and a random
			// value of 0.25 give bias 0.5 and a target of 6.
			float bias = 1.0f - 2.0f * UnityEngine.Random.value;
			_targetSpeed = baseSpeed + bias * maxSpeedBias;
			_startSpeed = _currentSpeed;
			_lastSpeedChangeTime = currentTime;
			timeElapsed %= speedChangePeriod;
		}
		
		// With a period of zero, a new target is drawn every frame while racing and applied at
		// once; this also avoids dividing by zero.
		if (speedChangePeriod > 0.0f)
		{
			float blend = _animationCurve.Evaluate(timeElapsed / speedChangePeriod);
			_currentSpeed = Mathf.Lerp(_startSpeed, _targetSpeed, blend);
		}
		else
		{
			_currentSpeed = _targetSpeed;
		}
	}
	
	private void UpdateRotation(float currentTime)
	{
		float timeElapsed = currentTime - _lastDirectionChangeTime;
		
		if (currentTime == 0.0f)
		{
			_startRotation = _baseRotation;
			_targetRotation = _baseRotation;
		}

		if (timeElapsed >= directionChangePeriod)
		{
			Vector3 bias = UnityEngine.Random.insideUnitSphere;
			// The new ease starts from where the wind points now, not from the previous target.
			_startRotation = transform.rotation;
			// Each axis of the offset is the matching sphere component times the bias limit. For
			// example, maxDirectionBias (0, 30, 0) and a bias y of 0.5 give a 15° yaw from the
			// base rotation.
			_targetRotation = _baseRotation * Quaternion.Euler(Vector3.Scale(bias, maxDirectionBias));
			_lastDirectionChangeTime = currentTime;
			timeElapsed %= directionChangePeriod;
		}
		
		if (directionChangePeriod > 0.0f)
		{
			float blend = _animationCurve.Evaluate(timeElapsed / directionChangePeriod);
			transform.rotation = Quaternion.Slerp(_startRotation, _targetRotation, blend);
		}
		else
		{
			transform.rotation = _targetRotation;
		}
	}
	
	public void SetOptimality(float optimality)
	{
		float clampedOptimality = Mathf.Clamp01(optimality);
		for (int i=0; i<_children.Length; i++)
		{
			SetOptimality(_children[i].gameObject, clampedOptimality);
		}
		// Z scale is current over base speed, clamped to 1–3. For example, base 2 and current 5
		// give 2.5, while current 1 gives 1.
		float particleSizeFactor = (baseSpeed > 0) ? Mathf.Clamp(_currentSpeed / baseSpeed, 1.0f, 3.0f) : 1.0f;
		gameObject.transform.localScale = new Vector3(1.0f, 1.0f, particleSizeFactor);
	}

	private void SetOptimality(GameObject child, float optimality)
	{
		Renderer renderer = child.renderer;
		if (renderer != null)
		{
			renderer.material.SetFloat("_Amount", optimality);
		}
	}
	
	#endregion
}
