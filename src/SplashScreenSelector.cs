/*
 * On Awake, sorts the splash textures by width/height ascending and gives the material the one
 * that best fits the screen's aspect ratio.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashScreenSelector : MonoBehaviour {
	private static float ASPECT_RATIO_DIFFERENCE_THRESHOLD = 0.01f;
	
	public Material material;
	public List<Texture> splashScreens;
	
	void Awake () {
		//sort the splashscreen (I know, this is unsightly)
		splashScreens.Sort(new AspectRatioComparer());
		
		material.mainTexture = GetBestTexture();
	}
	
	private Texture GetBestTexture() {
		float aspectRatio = (float)Screen.width / Screen.height;
		Texture bestTexture = null;
		// Scans from widest to narrowest and keeps the last texture that is not narrower than the
		// screen by more than the threshold. For a 1.78 screen and ratios 1.33, 1.6, 1.78 and 2.0,
		// it takes 2.0, then 1.78 (difference 0), and breaks at 1.6 (difference 0.18), so 1.78 is
		// chosen. An empty list gives null.
		for(int i=splashScreens.Count-1; i >= 0; i--) {
			Texture texture = splashScreens[i];
			float textureAspectRatio = (float)texture.width / texture.height;
			
			//if your current aspect ratio is greater than that texture's, break
			float aspectRatioDifference = aspectRatio - textureAspectRatio;
			// The null check means the widest texture is always kept first, even when the screen
			// is wider than all of them.
			if(aspectRatioDifference > ASPECT_RATIO_DIFFERENCE_THRESHOLD && bestTexture != null ) {
				break;
			}
			bestTexture = texture;
		}
		return bestTexture;
	}
	
	private class AspectRatioComparer : IComparer<Texture> {
		public int Compare(Texture texture1, Texture texture2) {
			float ratio1 = (float)texture1.width / texture1.height;
			float ratio2 = (float)texture2.width / texture2.height;
			if(ratio1 > ratio2) {
				return 1;
			} else if(ratio1 < ratio2) {
				return -1;
			} else {
				return 0;
			}
		}
	}
	
}
