/*
 * Coordinates the MenuButtons under this object so that one click is handled at a time. Any
 * button's click turns off every button's collider. Its finished animation restores them and then
 * turns off everything outside an open modal node. The collider state from before each force is
 * saved, so restoring puts back what was there rather than switching the collider on.
 */
using System.Linq;
using UnityEngine;

public class MenuButtonManager : MonoBehaviour
{
	private struct ForceDisabledButtonState
	{
		/// <summary>
		/// disabledForced marks a collider this manager switched off; enabled holds the collider's
		/// value from before that.
		/// </summary>
		public bool disabledForced;
		public bool enabled;
	}

	private MenuButton[] _buttons;
	private ForceDisabledButtonState[] _originalButtonStates;
	private MenuButton[] _modalButtons;
	
	
	private void Start()
	{
		_buttons = GetComponentsInChildren<MenuButton>();
		for (int i = 0; i < _buttons.Length; i++)
		{
			_buttons[i].clickedEvent += OnButtonClicked;
			_buttons[i].clickedAndAnimatedEvent += OnButtonClickedAndAnimated;
		}
		_originalButtonStates = new ForceDisabledButtonState[_buttons.Length];
	}
	
	
	private void OnDestroy()
	{
		for (int i = 0; i < _buttons.Length; i++)
		{
			_buttons[i].clickedEvent -= OnButtonClicked;
			_buttons[i].clickedAndAnimatedEvent -= OnButtonClickedAndAnimated;
		}
	}	
		
	
	public void SetModal(GameObject modalNode, bool isModal)
	{
		MenuButton[] modalButtons = modalNode.GetComponentsInChildren<MenuButton>();
		// Kept only while modal, so finished clicks re-apply the lock-out; closing passes the
		// modal buttons as exclusions and restores the rest.
		_modalButtons = isModal ? modalButtons : null;
		ForceButtonsDisabled(isModal, modalButtons);
	}
	
	
	public void ForceButtonsDisabled(bool disabled)
	{
		ForceButtonsDisabled(disabled, null);
	}
	
	
	private void OnButtonClicked(MenuButton button)
	{
		ForceButtonsDisabled(true);
	}
	
	
	private void OnButtonClickedAndAnimated(MenuButton button)
	{
		button.collider.enabled = true;
		ForceButtonsDisabled(false);
		// An open modal keeps the buttons behind it disabled
		if (_modalButtons != null) ForceButtonsDisabled(true, _modalButtons);
	}
	
	
	private void ForceButtonsDisabled(bool disabled, MenuButton[] excludedButtons)
	{
		bool useExcludedButtons = excludedButtons != null;
		
		for (int i = 0; i < _buttons.Length; i++)
		{
			MenuButton button = _buttons[i];
			if (UnityObjectHelper.IsDestroyed(button))
			{
				continue;
			}
			
			ForceDisabledButtonState state = _originalButtonStates[i];
			if (!useExcludedButtons || !excludedButtons.Contains(button))
			{
				if (disabled)
				{
					// Saving only on the first force keeps repeated disables from overwriting the
					// original state with false.
					if (!state.disabledForced)
					{
						state.enabled = button.collider.enabled;
						state.disabledForced = true;						
						button.collider.enabled = false;
					}
				}
				else
				{
					if (state.disabledForced)
					{
						button.collider.enabled = state.enabled;
						state.disabledForced = false;
					}
				}
			}
			else
			{
				// Excluded buttons keep their collider, but a forced one has its saved value
				// refreshed, so a later restore keeps the current setting.
				if (state.disabledForced)
				{
					state.enabled = button.collider.enabled;
				}
			}
			// The struct was copied out, so it must be written back.
			_originalButtonStates[i] = state;
		}
	}
}
