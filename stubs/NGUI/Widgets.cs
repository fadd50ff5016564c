// Stands in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture) and sprite atlas (UIAtlas):
// plain state, as the game reads and writes it; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int depth;
	public Texture mainTexture;

	public virtual void MakePixelPerfect() {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UITexture : UIWidget {
}

public class UISprite : UIWidget {
	public UIAtlas atlas;
	public string spriteName;

	public UIAtlas.Sprite GetAtlasSprite() {
		return atlas != null ? atlas.GetSprite(spriteName) : null;
	}

	// A sprite is pixel perfect at its pixel size in the atlas.
	public override void MakePixelPerfect() {
		base.MakePixelPerfect();
		UIAtlas.Sprite sprite = GetAtlasSprite();
		if (sprite != null) {
			transform.localScale = new Vector3(sprite.outer.width, sprite.outer.height, 1f);
		}
	}
}

public class UIAtlas : MonoBehaviour {
	[Serializable]
	public class Sprite {
		public string name;
		public Rect outer;
	}

	public List<Sprite> spriteList = new List<Sprite>();
	// A reference atlas forwards to its replacement (UIAtlasSelector picks it by screen height).
	public UIAtlas replacement;

	public Sprite GetSprite(string name) {
		if (replacement != null) {
			return replacement.GetSprite(name);
		}
		return spriteList.Find(s => s.name == name);
	}
}
