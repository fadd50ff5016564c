/*
 * Holds an optional time and writes it as chronometer text into the sibling UILabel on every
 * assignment.
 */
using UnityEngine;
using utils;

[RequireComponent (typeof(UILabel))]
public class TimeLabel : MonoBehaviour
{
	private float? _time;
	
	public float? time
	{
		get
		{
			return _time;
		}
		set
		{
			_time = value;
			GetComponent<UILabel>().text = TimeHelper.GetChronometerFormatedTime(_time);
		}
	}
	
	private void Awake()
	{
		// Reassigns the current value so the label shows formatted text from the start.
		time = _time;
	}
}
