/*
 * Measures elapsed time on an internal clock that only advances when Update is fed a delta. Start
 * and Stop capture readings of that clock, and GetCurrentTime reports the span between them.
 */
using System.Collections.Generic;

public class Chronometer {
	bool _started;

	float _startTime;

	bool _stopped;

	float _stopTime;

	float _currentTime;

	readonly List<float> _intermediateTimes = new List<float>();

	public Chronometer() {
		Reset();
	}

	public bool started {
		get { return _started; }
	}

	public float startTime {
		get { return _startTime; }
	}

	public bool stopped {
		get { return _stopped; }
	}

	public float stopTime {
		get { return _stopTime; }
	}

	public List<float> intermediateTimes {
		get {
			// Returns a copy, so callers cannot alter the recorded times.
			return new List<float>(_intermediateTimes);
		}
	}

	public void Reset() {
		_started = false;
		_startTime = 0;
		_stopped = false;
		_stopTime = 0;
		_currentTime = 0;
		_intermediateTimes.Clear();
	}

	public void Start() {
		_started = true;
		_stopped = false;
		// The clock is not reset here, so startTime is an offset into the accumulated clock.
		_startTime = _currentTime;
		_intermediateTimes.Clear();
	}

	public void Stop() {
		_stopped = true;
		_stopTime = _currentTime;
	}

	public void Update(float dt) {
		_currentTime += dt;
	}

	public void SaveIntermediateTime() {
		_intermediateTimes.Add(GetCurrentTime());
	}

	public float GetCurrentTime() {
		var running = _started && !_stopped;
		// Once stopped, the value freezes; for example, start 2 and stop 7 give 5 however much
		// Update adds later.
		return running ? _currentTime - _startTime : _stopTime - _startTime;
	}
}
