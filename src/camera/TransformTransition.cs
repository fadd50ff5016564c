/*
 * Moves a transform from the position and rotation captured by Start toward targets given on every
 * Update, using one eased progress value for both. Because the targets are read on each call, a
 * moving target is followed while the easing runs.
 */
using UnityEngine;
using utils;

namespace camera
{
	public class TransformTransition
	{
		private Vector3 _startPosition;
		private Quaternion _startRotation;

		private EaseInOutAnimation _animation = new EaseInOutAnimation();

		public void Start(Transform transform, float duration)
		{
			_animation.Start(duration);
			_startPosition = transform.position;
			_startRotation = transform.rotation;
		}

		public void Update(float dt, Transform transform, Vector3 targetPosition, Quaternion targetRotation)
		{
			_animation.Update(dt);
			float progress = _animation.GetValue();
			transform.position = Vector3.Lerp(_startPosition, targetPosition, progress);
			transform.rotation = Quaternion.Slerp(_startRotation, targetRotation, progress);
		}

		public bool IsFinished()
		{
			return _animation.IsFinished();
		}
	}
}
