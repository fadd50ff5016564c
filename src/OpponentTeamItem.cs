/*
 * Holds one opponent team's data and writes it into child labels and sprites matched by group
 * name. Reset picks the logo sprite in the editor, Awake caches its atlas entry, and Start calls
 * Refresh, which can be called again after fields change. Refresh passes each field to
 * ApplyFormat, which writes it to every formatter whose group equals the field's key.
 */
using utils;
using UnityEngine;

public class OpponentTeamItem : MonoBehaviour
{
	/// <summary>
	/// Refresh shows the enum name, such as Paralympic, not the number.
	/// </summary>
	public enum ClassType
	{
		Olympic = 0x0,
		Paralympic = 0x1,
	}

	public string country;
	public string teamName;
	public string skipperName;
	
	public OpponentTeamItem.ClassType classType;
	public string className;
	public string classDescription;
	public float boatLength;
	public float boatBeam;
	public float boatWeight;
	public float sailArea;
	public string sailNumber;
	
	public UISprite logoSprite;
	
	[HideInInspector]
	public UIAtlas.Sprite logo;
	
	public string onlineLogoURL;
	
	public string raceId;
	public string raceScenePath;
	public string raceSceneName;
	public string resourceName;


	private void Reset()
	{
		UISprite[] sprites = GetComponentsInChildren<UISprite>();
		for (int i = 0; i < sprites.Length; i++)
		{
			// The match is exact and case-sensitive; if several sprites are named Logo, the last
			// one found wins.
			if (string.Equals(sprites[i].name, "Logo"))
			{
				this.logoSprite = sprites[i];
			}
		}
	}


	private void Awake()
	{
		if (this.logoSprite != null)
		{
			// Cached only when a sprite was found, so an empty logoSprite leaves logo unset.
			this.logo = this.logoSprite.GetAtlasSprite();
		}
	}


	private void Start()
	{
		this.Refresh();
	}


	public void Refresh()
	{
		// Text groups: every label formatter whose group matches a key gets that field's string
		// form, and several labels may share a group.
		UILabelTextFormatter[] labels = base.GetComponentsInChildren<UILabelTextFormatter>();
		this.ApplyFormat<UILabelTextFormatter>(labels, "country", this.country, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		this.ApplyFormat<UILabelTextFormatter>(labels, "teamName", this.teamName, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		this.ApplyFormat<UILabelTextFormatter>(labels, "skipperName", this.skipperName, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		this.ApplyFormat<UILabelTextFormatter>(labels, "classType", this.classType, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		this.ApplyFormat<UILabelTextFormatter>(labels, "className", this.className, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		this.ApplyFormat<UILabelTextFormatter>(labels, "classDescription", this.classDescription, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		// Float fields go through ToString, so they appear with default float formatting in the
		// current culture.
		this.ApplyFormat<UILabelTextFormatter>(labels, "boatLength", this.boatLength, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		this.ApplyFormat<UILabelTextFormatter>(labels, "boatBeam", this.boatBeam, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		this.ApplyFormat<UILabelTextFormatter>(labels, "boatWeight", this.boatWeight, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		this.ApplyFormat<UILabelTextFormatter>(labels, "sailArea", this.sailArea, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		this.ApplyFormat<UILabelTextFormatter>(labels, "sailNumber", this.sailNumber, delegate(UILabelTextFormatter label, string value)
		{
			label.text = value;
		});
		// Sprite groups set the sprite name from the field, then resize the sprite to its pixel
		// size.
		UISpriteNameFormatter[] sprites = base.GetComponentsInChildren<UISpriteNameFormatter>();
		this.ApplyFormat<UISpriteNameFormatter>(sprites, "country", this.country, delegate(UISpriteNameFormatter sprite, string value)
		{
			sprite.spriteName = value;
			NGUITools.MakePixelPerfect(sprite.transform);
		});
		this.ApplyFormat<UISpriteNameFormatter>(sprites, "teamName", this.teamName, delegate(UISpriteNameFormatter sprite, string value)
		{
			sprite.spriteName = value;
			NGUITools.MakePixelPerfect(sprite.transform);
		});
		this.ApplyFormat<UISpriteNameFormatter>(sprites, "skipperName", this.skipperName, delegate(UISpriteNameFormatter sprite, string value)
		{
			sprite.spriteName = value;
			NGUITools.MakePixelPerfect(sprite.transform);
		});
		// The className sprite group takes resourceName, not className, as its sprite name.
		this.ApplyFormat<UISpriteNameFormatter>(sprites, "className", this.resourceName, delegate(UISpriteNameFormatter sprite, string value)
		{
			sprite.spriteName = value;
			NGUITools.MakePixelPerfect(sprite.transform);
		});
	}
	
	
	private void ApplyFormat<T>(T[] objects, string groupName, object value, System.Action<T, string> setter) where T : ObjectGroupMember
	{
		for (int i = 0; i < objects.Length; i++)
		{
			// Group names compare exactly; a member in another group is left untouched.
			if (string.Equals(objects[i].GetGroupName(), groupName))
			{
				// The value is converted only on a match, so a null field throws only when some
				// member is in its group.
				setter(objects[i], value.ToString());
			}
		}
	}


}
