/*
 * Relays NGUI press, drag and scroll messages as C# events carrying this forwarder.
 */
using System;
using UnityEngine;

public class UIEventForwarder : MonoBehaviour
{
	public event Action<UIEventForwarder, bool> pressedEvent;
	public event Action<UIEventForwarder, Vector2> draggedEvent;
	public event Action<UIEventForwarder, float> scrolledEvent;
	
	private void OnPress(bool pressed)
	{
		// A message is forwarded only while the component is enabled, its game object is active
		// and someone is subscribed.
		if (enabled && NGUITools.GetActive(gameObject) && pressedEvent != null)
		{
			pressedEvent(this, pressed);
		}
	}
	
	private void OnDrag(Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && draggedEvent != null)
		{
			draggedEvent(this, delta);
		}
	}
	
	private void OnScroll(float delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && scrolledEvent != null)
		{
			scrolledEvent(this, delta);
		}
	}
}
