/*
 * Eases a camera from its current position, rotation and orthographic size toward targets over a
 * set duration. Start records the starting state and must run before the per-frame Update calls.
 * Finished turns true only once both the size easing and the transform easing complete.
 */
using UnityEngine;
using camera;
using utils;

public class MiniMapCameraTransition
{
	private float _startOrthographicSize;

	private EaseInOutAnimation _animation = new EaseInOutAnimation();

	private TransformTransition _transformTransition = new TransformTransition();

	public void Start(UnityEngine.Camera camera, float duration)
	{
		_animation.Start(duration);
		_transformTransition.Start(camera.transform, duration);
		_startOrthographicSize = camera.orthographicSize;
	}

	/// <summary>
	/// Targets are passed on every call, so they may change while the transition runs.
	/// </summary>
	public void Update(float dt, UnityEngine.Camera camera, UnityEngine.Vector3 targetPosition, UnityEngine.Quaternion targetRotation, float targetOrthographicSize)
	{
		_transformTransition.Update(dt, camera.transform, targetPosition, targetRotation);
		_animation.Update(dt);
		camera.orthographicSize = Mathf.Lerp(_startOrthographicSize, targetOrthographicSize, _animation.GetValue());
	}

	public bool Finished()
	{
		return _animation.IsFinished() && _transformTransition.IsFinished();
	}
}
