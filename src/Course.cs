using System.Collections.Generic;
using UnityEngine;
using utils;

public class Course : MonoBehaviour {
	/// <summary>
	/// The <c>CheckPoints</c> compose the race course.
	/// </summary>
	public List<CheckPoint> checkPoints;


	/// <summary>
	/// Returns the checkpoint that follows in the list the checkpoint given as parameter.
	/// </summary>
	/// <param name="checkPoint">A checkpoint.</param>
	/// <returns>The next checkpoint or <code>null</code> if no next checkpoint is found.</returns>
	public CheckPoint GetNextCheckPoint(CheckPoint checkPoint) {
		if (checkPoints.Contains(checkPoint)) {
			var index = checkPoints.IndexOf(checkPoint);
			if (index < checkPoints.Count - 1) {
				return checkPoints[index + 1];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the checkpoint that precedes in the list the checkpoint given as parameter.
	/// </summary>
	/// <param name="checkPoint">A checkpoint.</param>
	/// <returns>The previous checkpoint or <code>null</code> if no previous checkpoint is found.</returns>
	public CheckPoint GetPreviousCheckPoint(CheckPoint checkPoint) {
		if (checkPoints.Contains(checkPoint)) {
			var index = checkPoints.IndexOf(checkPoint);
			if (index > 0) {
				return checkPoints[index - 1];
			}
		}
		return null;
	}

	/// <summary>
	/// Gets the axis defined by the leg whose upper checkpoint is <code>checkPoint</code> or the one whose lower checkpoint is <code>checkPoint</code>.
	/// </summary>
	public Vector3 GetLegAxis(CheckPoint checkPoint) {
		return GetLegAxis(checkPoints.IndexOf(checkPoint));
	}

	/// <summary>
	/// Gets the leg axis given the leg index.
	/// </summary>
	/// <param name="legIndex">The index of the leg.
	/// Its value is greater than zero and less than <code>checkPoints.Count</code>.</param>
	public Vector3 GetLegAxis(int legIndex) {
		var checkPointIndex1 = Mathf.Max(legIndex - 1, 0);
		var checkPointIndex2 = Mathf.Min(checkPointIndex1 + 1, checkPoints.Count - 1);
		if (checkPointIndex1 < checkPointIndex2) {
			var location1 = checkPoints[checkPointIndex1].transform.position;
			var location2 = checkPoints[checkPointIndex2].transform.position;
			return (location2 - location1).normalized;
		}
		return Vector3.forward;
	}

	void OnDrawGizmos() {
		Gizmos.DrawIcon(gameObject.GetGizmoLocation(), "map.png");
	}
}
