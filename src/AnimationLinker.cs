using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays linked animations one after another: each frame the current one is given the time since
/// it started, and the next one starts once it returns true.
/// </summary>
public class AnimationLinker {
	private readonly List<LinkedAnimation> _animations = new List<LinkedAnimation>();
	private int _currentIndex;
	private float _currentStartTime;
	private bool _running;

	public void AddLinkedAnimation(LinkedAnimation.AnimationRunning animation) {
		_animations.Add(new LinkedAnimation(animation));
	}

	public void StartAnimations() {
		_running = true;
		_currentIndex = 0;
		_currentStartTime = Time.time;
	}

	public void StopAndClear() {
		_running = false;
		_animations.Clear();
	}

	public void UpdateAnimations() {
		if (_running && _currentIndex < _animations.Count && _animations[_currentIndex].Update(Time.time - _currentStartTime)) {
			_currentIndex++;
			_currentStartTime = Time.time;
		}
	}
}
