/*
 * Displays one checkpoint row: a mark name and a formatted time. Both labels stay hidden from
 * Awake until SetRoundingTime fills them.
 */
using UnityEngine;
using utils;


public class RoundingTime : MonoBehaviour {
	
	//
	// Public members
	//
	
	public UILabel markNameLabel;
	
	public UILabel timeLabel;
	
	
	//
	// MonoBehaviour implementation
	//
	
	void Awake () {
		markNameLabel.enabled = false;
		timeLabel.enabled = false;
	}
	
	
	//
	// Public methods
	//
	
	public void SetRoundingTime (int markIndex, float? time) {
		markNameLabel.enabled = true;

		// Index 0 is always "START LINE", even with a single checkpoint. The last index is "FINISH
		// LINE". Other indexes are padded to two digits, so 3 gives "MARK 03" and 12 gives "MARK
		// 12".
		if (markIndex == 0) {
			markNameLabel.text = "START LINE";
		} else if (markIndex == GameManager.instance.race.course.checkPoints.Count - 1) {
			markNameLabel.text = "FINISH LINE";	
		} else {
			markNameLabel.text = "MARK " + (markIndex >= 10 ? string.Empty + markIndex : "0" + markIndex);
		}
		
		timeLabel.enabled = true;
		// time may be null for a checkpoint that was not reached. How that shows is left to
		// TimeHelper.
		timeLabel.text = TimeHelper.GetChronometerFormatedTime(time);
	}
}
