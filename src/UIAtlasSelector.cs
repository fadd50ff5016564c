/*
 * Once on Awake, swaps the reference atlas for the low-res atlas on screens up to 480 pixels high
 * and for the high-res one otherwise.
 */
using UnityEngine;

public class UIAtlasSelector : MonoBehaviour {
	public UIAtlas referenceAtlas;
	public UIAtlas highResAtlas;
	public UIAtlas lowResAtlas;
	
	void Awake () {
		referenceAtlas.replacement = GetBestAtlas();
	}
	
	private UIAtlas GetBestAtlas() {
		if(Screen.height <= 480) {
			return lowResAtlas;
		} else {
			return highResAtlas;
		}
	}
}
