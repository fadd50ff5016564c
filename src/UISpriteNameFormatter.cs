/*
 * Formats sprite names through a format string before assigning them to the sibling UISprite, and
 * reports a group name for object grouping.
 */
using UnityEngine;
using utils;

[RequireComponent (typeof(UISprite))]
public class UISpriteNameFormatter : MonoBehaviour, ObjectGroupMember
{
	public string groupName;
	public string format;
	
	private UISprite _sprite;
	private CaseExtentedStringFormatter _formatter = new CaseExtentedStringFormatter();
	
	public string spriteName
	{
		get
		{
			return _sprite.spriteName;
		}
		set
		{
			// The value fills the placeholders of the format; the result must name a sprite in the
			// atlas.
			_sprite.spriteName = string.Format(_formatter, format, value);
		}
	}
	
	private void Awake()
	{
		_sprite = GetComponent<UISprite>();
		// The authored sprite name is run through the format once on startup.
		spriteName = _sprite.spriteName;
	}
	
	public string GetGroupName()
	{
		return groupName;
	}
}
