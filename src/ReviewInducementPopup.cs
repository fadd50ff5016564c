/*
 * Runs a popup with accept and reject buttons that only raises events; listeners decide what
 * happens next. An optional TweenScale animates showing and hiding. Its inspector from and to
 * scales are captured once, and Show plays them forwards while Hide plays them swapped. Hide
 * destroys the popup when the tween ends, or at once when there is no tween.
 */
using System;
using UnityEngine;

public class ReviewInducementPopup : MonoBehaviour
{
	public MenuButton acceptButton;
	public MenuButton rejectButton;
	public UILabel message;

	private TweenScale _visibilityTweener;
	private Vector2 _startScale;
	private Vector2 _endScale;
	
	public event Action<ReviewInducementPopup> inducementAcceptedEvent;
	public event Action<ReviewInducementPopup> inducementRejectedEvent;

	private void Awake()
	{
		_visibilityTweener = GetComponent<TweenScale>();
		acceptButton.clickedAndAnimatedEvent += OnAccepted;
		rejectButton.clickedAndAnimatedEvent += OnRejected;
		
		if (_visibilityTweener != null)
		{
			// Captured before any Show or Hide rewrites from and to, so both directions keep the
			// original endpoints.
			_startScale = _visibilityTweener.from;
			_endScale = _visibilityTweener.to;
		}
	}

	private void OnDestroy()
	{
		acceptButton.clickedAndAnimatedEvent -= OnAccepted;
		rejectButton.clickedAndAnimatedEvent -= OnRejected;
	}

	public void Show()
	{
		if (_visibilityTweener != null)
		{
			_visibilityTweener.from = _startScale;
			_visibilityTweener.to = _endScale;
			_visibilityTweener.Reset();
			_visibilityTweener.Play(true);
		}
		else
		{
			// Without a tween, the popup just snaps to unit scale.
			transform.localScale = Vector3.one;
		}
	}
	
	public void Hide()
	{
		if (_visibilityTweener != null)
		{
			_visibilityTweener.from = _endScale;
			_visibilityTweener.to = _startScale;
			_visibilityTweener.Reset();
			_visibilityTweener.Play(true);
			
			// The destroy handler is added on each Hide call and runs when the reverse tween
			// finishes.
			_visibilityTweener.onFinished += (tweener) => Destroy(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	private void OnAccepted(MenuButton button)
	{
		if (inducementAcceptedEvent != null)
		{
			// The popup itself is passed so that one listener can serve several popups.
			inducementAcceptedEvent(this);
		}
	}
	
	private void OnRejected(MenuButton button)
	{
		if (inducementRejectedEvent != null)
		{
			inducementRejectedEvent(this);
		}
	}
}
