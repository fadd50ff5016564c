using UnityEngine;

/// <summary>
/// Base of the buttons: the delegates called when the button is pressed and when it is clicked.
/// </summary>
public class Button : MonoBehaviour {
	public System.Action onButtonClicked;
	public System.Action onButtonPressed;
}
