/*
 * Drives an NGUI sprite button: it swaps the background sprite name and the label colour as the
 * pointer hovers, presses and releases, and passes press and release on to the base class's
 * onButtonPressed and onButtonClicked delegates. Start uses the first child UISprite when no
 * background is assigned and sets the normal look. SetButtonVisibility switches the whole button
 * off or on.
 */
using UnityEngine;

[RequireComponent(typeof (Collider))]

/// <summary>
/// Simple and straightforward way to make an sprite button.
///</summary>

public class ImageButton : Button
{
    public UISprite background;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public UILabel label;
    public Color labelColor = Color.white;
    public Color labelPressedColor = Color.white;
    public Color labelHoverColor = Color.white;

    private void Start()
    {
        if (background == null)
        {
            background = GetComponentInChildren<UISprite>();
        }

        if (background != null)
        {
            background.spriteName = normalSprite;
        }

        if (label != null)
        {
            label.color = labelColor;
        }
    }

    private void OnHover(bool isOver)
    {
        if (background != null)
        {
            background.spriteName = isOver ? hoverSprite : normalSprite;
        }

        if (label != null)
        {
            label.color = isOver ? labelHoverColor : labelColor;
        }
    }

    /// <summary>
    /// Ignored while this component is disabled, which SetButtonVisibility(false) causes.
    /// </summary>
    private void OnPress(bool isPressed)
    {
        if (enabled)
        {
            PressOnClassic(isPressed);
        }
    }

    /// <summary>
    /// Releasing returns to the hover look rather than the normal one, and every release invokes
    /// the click delegate, wherever the pointer ended up.
    /// </summary>
    private void PressOnClassic(bool isPressed)
    {
        if (background != null)
        {
            background.spriteName = isPressed ? pressedSprite : hoverSprite;
        }

        if (label != null)
        {
            label.color = isPressed ? labelPressedColor : labelHoverColor;
        }

        if (isPressed)
        {
            OnButtonPressed();
        }
        else
        {
            OnButtonClicked();
        }
    }

    // Call functions
    private void OnButtonClicked()
    {
        if (onButtonClicked != null)
        {
            onButtonClicked();
        }
    }

    private void OnButtonPressed()
    {
        if (onButtonPressed != null)
        {
            onButtonPressed();
        }
    }

    /// <summary>
    /// Also toggles this component and every other MonoBehaviour below it, so a hidden button stops
    /// reacting to presses; turning off the colliders stops it receiving pointer events at all.
    /// </summary>
    public void SetButtonVisibility(bool visible)
    {
        // Disabling/enabling MonoBehaviours making the others ignored
        MonoBehaviour[] behaviours = GetComponentsInChildren<MonoBehaviour>();

        for (int i = 0; i < behaviours.Length; i++)
        {
            behaviours[i].enabled = visible;
        }

        // Disabling also collider
        Collider[] colliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = visible;
        }
    }
}
