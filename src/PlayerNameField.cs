/*
 * Edits the player's name in an NGUI input tied to PlayerNameService, with edit and submit buttons
 * shown only to players who are not logged in. Selecting the field enters edit mode; deselecting
 * it queues the text, which Update submits on the next frame. Submitted names are formatted, a
 * name equal to the default is dropped, and afterwards the field re-shows the service's stored
 * name.
 */
using UnityEngine;
using game.services;

[RequireComponent(typeof(UIInput))]
public class PlayerNameField : MonoBehaviour
{
	public GameObject editButton;
	public GameObject submitButton;
	
	private UIInput _input;
	
	private PlayerNameService _playerNameService;
	private SocialService _socialService;
	
	private string _defaultName;
	private Color _defaultColor;
	
	private string _pendingUserName = null;
	
	
	public event System.Action<string> submitEvent;
	
	
	private void Awake()
	{
		_playerNameService = ServiceRepository.GetService<PlayerNameService>();
		_playerNameService.socialNameChangedEvent += OnSocialNameChanged;
	
		_input = GetComponent<UIInput>();
		_input.maxChars = _playerNameService.maxNameLength;
		
		_defaultColor = _input.label.color;
		// The starting input text, once formatted, serves as the placeholder name that counts as
		// no name.
		_defaultName = _playerNameService.GetFormattedName(_input.text);

		_socialService = ServiceRepository.GetService<SocialService>();
		_socialService.loginStatusChangedEvent += OnLoginStatusChanged;
	}
	
	
	private void OnDestroy()
	{
		_playerNameService.socialNameChangedEvent -= OnSocialNameChanged;
		_socialService.loginStatusChangedEvent -= OnLoginStatusChanged;
	}
	
	
	private void Start()
	{
		UpdateEditButtons(false);
		UpdateDisplayedName(_playerNameService.userName, _defaultName);
	}
	
	
	private void OnSelect(bool selected)
	{
		UpdateEditButtons(selected);
		if (!selected)
		{
			RequestSubmitUserName(_input.text);
		}
	}
	
	
	private void Update()
	{
		if(_pendingUserName != null)
		{
			SubmitUserName(_pendingUserName);
			_pendingUserName = null;
		}
	}
	
	
	private void OnInput(string input)
	{
		if (_input.selected)
		{
			UpdateDisplayedName(_input.text, string.Empty);
		}
	}


	private void OnLoginStatusChanged(bool isLoggedIn)
	{
		_input.selected = false;
		UpdateEditButtons(false);
	}


	private void OnSocialNameChanged(string socialName)
	{
		UpdateDisplayedName(_playerNameService.userName, _input.selected ? string.Empty : _defaultName);
	}
	
	
	private void UpdateEditButtons(bool editMode)
	{
		// Logged-in players get no editing, since the collider and both buttons are off. A guest
		// sees the edit button when idle and the submit button while editing.
		bool guest = !_socialService.isLoggedIn;
		collider.enabled = guest && !editMode;
		editButton.SetActiveRecursively(guest && !editMode);
		submitButton.SetActiveRecursively(guest && editMode);
	}
	
	
	private void UpdateDisplayedName(string name, string defaultName)
	{
		_input.text = _playerNameService.GetDisplayableName(name, defaultName, !_input.selected);		
		// The comparison ignores case, so a name equal to the default in any case keeps the
		// placeholder color.
		_input.label.color = string.Compare(_input.text, defaultName, true) == 0 ? _defaultColor : _input.activeColor;
	}
	
	
	private void RequestSubmitUserName(string userName)
	{
		_pendingUserName = userName;
	}
	
	
	private void SubmitUserName(string userName)
	{
		userName = _playerNameService.GetFormattedName(userName);
		
		if (string.Compare(userName, _defaultName, true) == 0)
		{
			// Example: with the default Player, typing player gives an empty name, so nothing is
			// stored and the stored name is shown again.
			userName = string.Empty;
		}
		
		if (!string.IsNullOrEmpty(userName))
		{
			_playerNameService.userName = userName;
			
			if (submitEvent != null)
			{
				submitEvent(_playerNameService.userName);
			}
		}
		
		UpdateDisplayedName(_playerNameService.userName, _defaultName);
	}
}
