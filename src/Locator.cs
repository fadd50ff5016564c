/*
 * Draws an on-screen marker for the mean position of the child Mark objects. When that point
 * leaves an inset screen area, a rotated arrow is drawn at the border instead. OnGUI projects the
 * point, fades a shared alpha in or out according to SetVisible, and advances a looping pulse
 * timer. DrawLocator then picks the on-screen sprite, the border sprite, or a cross-fade of both.
 * To do this it measures the point's distance from the area's centre against the distance to the
 * area's edge along the same direction. Faded draws use a temporary material copy that is
 * destroyed right after drawing.
 */
using UnityEngine;

using utils;

public class Locator : MonoBehaviour 
{
	/// <summary>
	/// Inset in pixels on each side of the camera's view that the border arrow is clamped to.
	/// </summary>
	public Vector2 offsetFromScreen = new Vector2(5, 5);
	public Vector3 offsetFromObject = new Vector3(0, 0.0f, 0.0f);
	
	/// <summary>
	/// Width in pixels of the band inside the display edge where the on-screen marker and the
	/// border arrow cross-fade.
	/// </summary>
	public float visibilityRange = 30;
	public float fadeInSpeed = 2;
	public float fadeOutSpeed = 4;
	
	/// <summary>
	/// Evaluated with the camera-to-locator distance and multiplied into the drawn size as a
	/// fraction of the screen width.
	/// </summary>
	public AnimationCurve distanceScale = AnimationCurve.Linear(0, 1, 1, 1);
	
	public Material borderMaterial;
	public Material onScreenMaterial;
	public AnimationCurve scalePulse;
	
	private float _scalePulseDuration;
	private float _pulseTimer;
	private float _alpha;
	
	private bool _visible = true;
	private Vector2 _screenPosition = Vector2.zero;
	
	void Awake()
	{
		// The pulse loop length is the time of the curve's last key. It is only set when the curve
		// has at least two keys.
		if (scalePulse.keys.Length > 1)
		{
			_scalePulseDuration = scalePulse.keys[scalePulse.keys.Length-1].time;
		}
	}
	
	void Reset()
	{
		offsetFromScreen = new Vector2(5, 5);
		offsetFromObject = new Vector3(0, 0.0f, 0.0f);
		visibilityRange = 30;
	}
	
	public void SetVisible(bool visible)
	{
		_visible = visible;
	}
	
	void OnGUI()
	{
		Camera mainCamera = Camera.main;
		
		// Draws only on the Repaint event, so the fade and pulse advance once per frame rather
		// than once per GUI event.
		if (Event.current.type == EventType.Repaint && mainCamera != null && enabled)
		{
			var screenWidth = mainCamera.pixelWidth;
			var screenHeight = mainCamera.pixelHeight;		
			
			var displayArea = new Rect(offsetFromScreen.x, offsetFromScreen.y, screenWidth - 2 * offsetFromScreen.x, screenHeight - 2 * offsetFromScreen.y);
			
			if (_visible)
			{
				var worldPosition = new Vector3();
				
				// Mean position of all child marks
				var marks = GetComponentsInChildren<Mark>();
				// Each mark adds its position divided by the mark count. With no marks, the
				// projected point stays at the world origin.
				foreach (var mark in marks) {
					worldPosition += mark.transform.position * (1.0f / marks.Length);
				}
				
				var viewportPoint = mainCamera.WorldToViewportPoint(worldPosition);
				// A point behind the camera has negative depth. Negating the whole viewport vector
				// mirrors its x and y as well.
				if (viewportPoint.z < 0) {
					viewportPoint *= -1;
				}
					
				// GUI coordinates have y pointing down, so the viewport y is flipped.
				_screenPosition = new Vector2(viewportPoint.x * screenWidth, (1 - viewportPoint.y) * screenHeight);
				// With fadeInSpeed 2, alpha goes from 0 to 1 in half a second. With fadeOutSpeed
				// 4, it goes from 1 to 0 in a quarter of a second.
				_alpha = Mathf.Clamp01(_alpha + fadeInSpeed * Time.deltaTime);
			}
			else
			{
				_alpha = Mathf.Clamp01(_alpha - fadeOutSpeed * Time.deltaTime);
			}
			
			if (_alpha > 0.0f)
			{
				_pulseTimer += Time.deltaTime;
				if (_pulseTimer > _scalePulseDuration)
				{
					// Subtracting the loop length rather than resetting to zero keeps the
					// overshoot, so the pulse phase does not drift.
					_pulseTimer -= _scalePulseDuration;
				}
				
				var distance = Vector3.Distance(mainCamera.transform.position, transform.position);
				var scale = distanceScale.Evaluate(Mathf.Abs(distance)) * scalePulse.Evaluate(_pulseTimer / _scalePulseDuration);
				
				DrawLocator(_screenPosition, scale, _alpha, displayArea);
			}
		}
	}
	
	private void DrawLocator(Vector2 position, float scale, float alpha, Rect displayArea)
	{
		var displaySize = new Vector2(displayArea.width, displayArea.height);
		// Offset of the point from the centre of the display area in GUI pixels, where y points
		// down.
		var distanceFromCenter = position - offsetFromScreen - displaySize / 2.0f;
		
		float angle;
		// Vector2.Angle is unsigned, so the sign of x picks the half. Above the centre gives 360,
		// right 90, below 180 and left 270: degrees clockwise from screen up.
		if (distanceFromCenter.x > 0.0f)
		{
			// 0..180
			angle = 180 - Vector2.Angle(distanceFromCenter, Vector2.up);
		}
		else
		{
			// 180..360
			angle = 180 + Vector2.Angle(distanceFromCenter, Vector2.up);
		}

		// Shifted by a quarter turn so that 0 radians points right. Right becomes 0 and below
		// becomes pi/2, which is the convention GetMaxDistanceFromCenter expects.
		var angleInRadians = MathHelper.DegToRad(angle) - Mathf.PI / 2;
		var maxDistanceFromCenter = GetMaxDistanceFromCenter(displayArea, angleInRadians);
		var distance = distanceFromCenter.magnitude;
		
		if (distance > maxDistanceFromCenter)
		{
			// Outside of display area
			DrawBorderLocator(GetClampedPosition(position, displayArea), angle, scale, alpha);
		}
		else if (distance > maxDistanceFromCenter - visibilityRange)
		{
			// Fading out from clamped position to actual position
			var positionFailOff = Mathf.Clamp01((maxDistanceFromCenter - distance) / visibilityRange);
			// For example, with a range of 30, an edge distance of 100 and a point 85 from the
			// centre, the falloff is 0.5. Both sprites are then drawn at half the alpha.
			var fadedAlpha = alpha * positionFailOff;
			
			DrawOnScreenLocator(position, scale, fadedAlpha);
			DrawBorderLocator(GetClampedPosition(position, displayArea), angle, scale, alpha - fadedAlpha);
		}
		else
		{
			// On screen
			DrawOnScreenLocator(position, scale, alpha);
		}
	}
	
	/// <summary>
	/// Returns the distance from the area's centre to its edge along the given angle. For a 200x100
	/// area, halfCorner is about 111.8 and the threshold cosine is about 0.894. An angle of 0 hits
	/// the side at 100 pixels. An angle of pi/2 has cosine 0, so it hits the bottom at 50 pixels.
	/// </summary>
	private float GetMaxDistanceFromCenter(Rect displayArea, float angle)
	{
		var halfWidth = displayArea.width / 2;
		var halfHeight = displayArea.height / 2;
		var halfCorner = Mathf.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
		
		var cornerEndAngle = halfWidth / halfCorner;
		var angleAbsCos = Mathf.Abs(Mathf.Cos(angle));
		
		if (angleAbsCos < cornerEndAngle)
		{
			return halfHeight / Mathf.Abs(Mathf.Sin(angle));
		}
		else
		{
			return halfWidth / angleAbsCos;
		}
	}
	
	private void DrawBorderLocator(Vector2 position, float angle, float scale, float alpha)
	{
		if (borderMaterial == null)
		{
			return;
		}
		
		// RotateAroundPivot changes GUI.matrix. It is restored at the end so later GUI drawing is
		// not rotated.
		var previousGUIMatrix = GUI.matrix;
		
		GUIUtility.RotateAroundPivot(angle, position);
		
		var material = GetAlphaFadedMaterial(borderMaterial, alpha);
		var texture = material.mainTexture;
		
		// The width is the scale times the camera's pixel width. The height follows the texture's
		// own aspect ratio.
		var size = scale * Camera.main.pixelWidth * new Vector2(1, (float)texture.height / texture.width);
		
		// The arrow is centred horizontally on the clamped point and hangs from it before
		// rotation.
		Graphics.DrawTexture(new Rect(position.x - size.x / 2, position.y, size.x, size.y), texture, material);
		// Only the temporary faded copy is destroyed; the inspector material is kept.
		if (material != borderMaterial) Destroy(material);
		
		GUI.matrix = previousGUIMatrix;
	}
	
	private void DrawOnScreenLocator(Vector2 position, float scale, float alpha)
	{
		if (onScreenMaterial == null)
		{
			return;
		}
		
		var material = GetAlphaFadedMaterial(onScreenMaterial, alpha);
		var texture = material.mainTexture;
		
		var size = scale * Camera.main.pixelWidth * new Vector2(1, (float)texture.height / texture.width);
		
		Graphics.DrawTexture(new Rect(position.x - size.x / 2, position.y - size.y / 2, size.x, size.y), texture, material);
		if (material != onScreenMaterial) Destroy(material);
	}
	
	/// <summary>
	/// Below full alpha, this returns a new material that the caller must destroy. At full alpha,
	/// it returns the shared material itself.
	/// </summary>
	private Material GetAlphaFadedMaterial(Material material, float alpha)
	{
		if (alpha < 1.0f)
		{
			var clonedMaterial = new Material(material);
			var previousColor = clonedMaterial.color;
			clonedMaterial.color = new Color(previousColor.r, previousColor.g, previousColor.b, previousColor.a * alpha);
			
			return clonedMaterial;
		}
		else
		{
			return material;
		}
	}
	
	private Vector2 GetClampedPosition(Vector2 position, Rect displayArea)
	{
		// Clamps into the inset display area, so the arrow sits on its edge.
		var x = Mathf.Clamp(position.x, displayArea.x, displayArea.x + displayArea.width);
		var y = Mathf.Clamp(position.y, displayArea.y, displayArea.y + displayArea.height);
		
		return new Vector2(x, y);
	}
}	
