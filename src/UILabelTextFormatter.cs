/*
 * Formats text through a format string before writing it into the sibling UILabel, and reports a
 * group name for object grouping.
 */
using UnityEngine;
using utils;

[RequireComponent (typeof(UILabel))]
public class UILabelTextFormatter : MonoBehaviour, ObjectGroupMember
{
	public string groupName;
	public string format;
	
	private UILabel _label;
	private CaseExtentedStringFormatter _formatter = new CaseExtentedStringFormatter();
	
	public string text
	{
		get
		{
			// Returns the already formatted label text, so assigning the result back formats it a
			// second time.
			return _label.text;
		}
		set
		{
			_label.text = string.Format(_formatter, format, value);
		}
	}
	
	private void Awake()
	{
		_label = GetComponent<UILabel>();
		// The label's authored text is passed through the format once on startup.
		text = _label.text;
	}
	
	public string GetGroupName()
	{
		return groupName;
	}
}
