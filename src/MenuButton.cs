/*
 * Animates a clickable NGUI widget pair between resting and pressed colors, either as a one-shot
 * click or as a toggle. A click raises clickedEvent at once, tweens the colors, and raises
 * clickedAndAnimatedEvent when the tween finishes, while _clickStarted blocks new clicks in
 * between. Disabling the component halts running tweens, and re-enabling it clears the click lock.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class MenuButton : MonoBehaviour
{
	public enum ButtonBehaviour
	{
		CLASSIC,
		TOGGLE,
	}

	public MenuButton.ButtonBehaviour buttonBehaviour = MenuButton.ButtonBehaviour.CLASSIC;

	public UIWidget background = null;
	public UIWidget foreground = null;	
	
	public Color pressedBackgroundColor = Color.white;
	public Color pressedForegroundColor = Color.white;
	
	public float duration = 0.4f;
	
	
	/// <summary>
	/// Resting colors captured in Awake; every tween back to rest targets them.
	/// </summary>
	private Color _backgroundColor;
	private Color _foregroundColor;
	
	private bool _isToggleOn = true;
	private bool _clickStarted = false;
	
	
	public event System.Action<MenuButton> clickedEvent;
	public event System.Action<MenuButton> clickedAndAnimatedEvent;
	public event System.Action onDestroy;
	
	
	private void Awake()
	{		
		if (background != null)
		{
			_backgroundColor = background.color;
		}
		
		if (foreground != null)
		{
			_foregroundColor = foreground.color;
		}
	}
	
	
	private void OnDestroy()
	{
		if (onDestroy != null)
		{
			onDestroy();
		}
	}
	
	
	private void OnClick()
	{
		if (enabled && !_clickStarted)
		{
			if (buttonBehaviour == MenuButton.ButtonBehaviour.TOGGLE)
			{
				ApplyToggle();
			}
			else
			{				
				ApplyClick();
			}
		}
	}
	
	
	private void ApplyToggle()
	{
		_isToggleOn = !_isToggleOn;
		StartClick(!_isToggleOn);
	}
	
	
	public void SetToggleState(bool pressed)
	{
		// Stored inverted so the next click flips back: after SetToggleState(true) the field is
		// false, a click makes it true, and StartClick(false) tweens to the resting colors. Here
		// the colors change instantly and no events fire.
		_isToggleOn = !pressed;
		
		if (background != null)
		{
			background.color = pressed ? pressedBackgroundColor : _backgroundColor;
		}
		
		if (foreground != null)
		{
			foreground.color = pressed ? pressedForegroundColor : _foregroundColor;
		}
	}
	
	
	private void ApplyClick()
	{
		if (background != null)
		{
			background.color = pressedBackgroundColor;
		}
		
		if (foreground != null)
		{
			foreground.color = pressedForegroundColor;
		}
		
		// The colors were just set to pressed, so passing false tweens them back to resting.
		StartClick(false);
	}
	
	
	private void StartClick(bool pressed)
	{
		_clickStarted = true;
		
		if (clickedEvent != null)
		{
			clickedEvent(this);
		}
		
		TweenColor tween = null;
		
		if (background != null)
		{
			tween = TweenColor.Begin(background.gameObject, duration, pressed ? pressedBackgroundColor : _backgroundColor);
		}
		
		if (foreground != null)
		{
			// With both widgets set, only the foreground tween's completion is hooked.
			tween = TweenColor.Begin(foreground.gameObject, duration, pressed ? pressedForegroundColor : _foregroundColor);
		}
		
		if (tween != null)
		{
			tween.onFinished += OnButtonClickedAndAnimated;
		}
		else
		{
			// Nothing to animate, so completion runs at once with null.
			OnButtonClickedAndAnimated(tween);
		}
	}
	
	
	private void OnButtonClickedAndAnimated(UITweener tweener)
	{
		_clickStarted = false;
		
		if (clickedAndAnimatedEvent != null)
		{
			clickedAndAnimatedEvent(this);
		}
	}
	
	
	private void OnEnable()
	{		
		// Clears a lock that a click cut short by disabling may have left set.
		_clickStarted = false;
	}
	
	
	private void OnDisable()
	{
		if (background != null)
		{
			DisableTween(background, _backgroundColor);
		}
		
		if (foreground != null)
		{
			DisableTween(foreground, _foregroundColor);
		}
	}
	
	
	private void DisableTween(UIWidget widget, Color color)
	{
		if (widget != null)
		{			
			TweenColor tween = widget.GetComponent<TweenColor>();
			
			if (tween != null)
			{
				tween.color = color;
				tween.enabled = false;
			}
		}
	}
}
