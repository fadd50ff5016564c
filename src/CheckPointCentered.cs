/*
 * Every frame, including in the editor, places the object at the average position of its
 * checkpoint's marks plus a fixed offset.
 */
using UnityEngine;
using System.Collections.Generic;
using utils;

[ExecuteInEditMode]
public class CheckPointCentered : MonoBehaviour {
	public CheckPoint referenceCheckPoint;
	public Vector3 offsetFromCenter;
	
	private List<Mark> _referenceMarks = new List<Mark>();
	
	void Reset () {
		referenceCheckPoint = GameObjectHelper.GetComponentInParents<CheckPoint>(gameObject);
	}
	
	void Awake () {
		Mark localMark = GameObjectHelper.GetComponentInParents<Mark>(gameObject);
		// A parent Mark that belongs to the checkpoint is followed alone. Otherwise the
		// checkpoint's own list is shared, so later changes to it are picked up.
		// referenceCheckPoint must be set before Awake.
		if(localMark != null && (referenceCheckPoint.marks.Contains(localMark))) {
			_referenceMarks = new List<Mark>(){ localMark };
		} else {
			_referenceMarks = referenceCheckPoint.marks;
		}
	}
	
	void Update () {
		if(_referenceMarks.Count > 0) {
			Vector3 sum = Vector3.zero;
			for(int i=0; i<_referenceMarks.Count; i++) {
				sum += _referenceMarks[i].transform.position;
			}
			transform.position = offsetFromCenter + sum/_referenceMarks.Count;
		}
	}
}
