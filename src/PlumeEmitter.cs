/*
 * Animates UI widgets as plumes that rise from this object's world position. Each plume is scaled,
 * offset upwards and faded by three curves and drawn under a second, render camera. EmitPlume
 * takes a pooled entry and reparents the widget. Every LateUpdate, each entry is projected from
 * the reference camera into the render camera's centred local space and pushed up so it clears the
 * plume below it. Entries are retired once they pass the longest curve's duration. A retired
 * entry's widget is unparented and handed to an optional end callback, and the entry goes back to
 * the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using utils;
using game.services;

public class PlumeEmitter : MonoBehaviour
{
	/// <summary>
	/// Per-plume state. The colour captured at emit time is the base that the alpha curve
	/// multiplies.
	/// </summary>
	private class Entry
	{
		public UIWidget plume;
		public Color color;
		public float startTime;	
		public float currentOffset;
		public Action<UIWidget> animationEndDelegate;
	}
	
	public Camera referenceCamera;
	public Camera renderCamera;
	/// <summary>
	/// When set, this component removes itself on any LateUpdate that finds no active plumes,
	/// including before the first plume is emitted.
	/// </summary>
	public bool destroyWhenFinished = false;
	
	public AnimationCurve scale;
	public AnimationCurve offset;
	public AnimationCurve alpha;
		
	private float _animationDuration;
	
	/// <summary>
	/// Active entries in emit order, so the newest is at the end. Retired entries wait in the
	/// unused list for reuse.
	/// </summary>
	private List<Entry> _usedEntries = new List<Entry>();
	private List<Entry> _unusedEntries = new List<Entry>();

    public void EmitPlume(UIWidget plume, bool destroyWhenFinished)
    {
        if (destroyWhenFinished)
        {
            // With the flag set, the plume's game object is destroyed once its animation ends.
            EmitPlume(plume, (plumeWidget) => Destroy(plumeWidget.gameObject));
        }
        else
        {
            EmitPlume(plume, null);
        }
    }
    
    public void EmitPlume(UIWidget plume, Action<UIWidget> animationEndDelegate)
    {
        var entry = CreateEntry();
        entry.plume = plume;
        entry.color = plume.color;
        entry.startTime = Time.time;
        entry.currentOffset = 0.0f;
        entry.animationEndDelegate = animationEndDelegate;
        
        // The plume becomes a child of the render camera, because UpdateEntry writes its local
        // position in that camera's pixel space.
        plume.transform.parent = renderCamera.transform;
    }
    
    /// <summary>
    /// Editor defaults: two-second curves, the main camera as reference, and the last orthographic
    /// camera in Camera.allCameras as the render camera.
    /// </summary>
    void Reset()
    {
        scale = AnimationCurve.Linear(0, 0, 2, 64);
        offset = AnimationCurve.EaseInOut(0, 0, 2, 10);
        alpha = AnimationCurve.EaseInOut(0, 1, 2, 0);
        destroyWhenFinished = false;
        
        referenceCamera = Camera.main;
        
        for (int i = 0; i < Camera.allCameras.Length; i++)
        {
            var camera = Camera.allCameras[i];
            
            if (camera.isOrthoGraphic)
            {
                renderCamera = camera;
            }
        }
    }
	
	private void Start()
	{
		// Each curve needs at least one key. The animation lasts as long as the longest of the
		// three curves.
		var scaleTime = scale.keys[scale.length-1].time;
		var offsetTime = offset.keys[offset.length-1].time;
		var alphaTime = alpha.keys[alpha.length-1].time;
			
		_animationDuration = Mathf.Max(Mathf.Max(scaleTime, offsetTime), alphaTime);
	}
	
	private void LateUpdate()
	{
		Entry previousEntry = null;
		
		// Walks from newest to oldest. Entries can then be removed during the loop without
		// skipping any, and each older plume is placed against the one just updated below it.
		for (var index = _usedEntries.Count - 1; index >= 0; index--)
		{
			var updatedEntry = UpdateEntry(_usedEntries[index], previousEntry);
			
			// A retired entry returns null, so the next older plume is spaced against the last one
			// still alive.
			if (updatedEntry != null)
			{
				previousEntry = updatedEntry;
			}
		}
		
		if (destroyWhenFinished && _usedEntries.Count == 0)
		{
			Destroy(this);
		}
	}
	
	private Entry UpdateEntry(Entry entry, Entry nextEntry)
	{
		// Age of the plume in seconds since it was emitted.
		var time = Time.time - entry.startTime;
		
		if (time > _animationDuration)
		{
			KillEntry(entry);
			return null;
		}
		
		var currentScale = scale.Evaluate(time);
		var currentOffset = offset.Evaluate(time);
		var currentAlpha = alpha.Evaluate(time);
		
		// We don't want to re-offset a new object on the screen every frame, which causes
		// visible jittering when new objects enter the screen. So we ease out the offset
		// to leave enough space for new objects if they appear.
		entry.currentOffset = (entry.currentOffset + currentOffset) / 2.0f;
		
		// For example, if the curve gives 10 and the stored offset is 0, the smoothed offset
		// becomes 5, then 7.5, then 8.75 on later frames.
		var worldPosition = transform.position + Vector3.up * entry.currentOffset;
		var renderPosition = GetRenderPosition(worldPosition);
		
		// Negative depth means the point is behind the reference camera. The plume keeps its
		// previous placement but still counts as the neighbour for older plumes.
		if (renderPosition.z < 0.0f)
		{
			return entry;
		}

		renderPosition.z = 0.0f;
		
		if (nextEntry != null)
		{
			var distanceFromBelow = renderPosition.y - nextEntry.plume.transform.localPosition.y;
			var minDistanceFromBelow = nextEntry.plume.transform.localScale.y;
			
			if (distanceFromBelow < minDistanceFromBelow)
			{
				// Raises this plume until its gap above the newer plume is at least that plume's
				// vertical scale.
				renderPosition.y += minDistanceFromBelow - distanceFromBelow;
			}
		}
		
		entry.plume.transform.localPosition = renderPosition;
		entry.plume.transform.localScale = new Vector3(currentScale, currentScale, 1.0f);
		// Only alpha is animated; the RGB channels come from the colour captured at emit time.
		entry.plume.color = new Color(entry.color.r, entry.color.g, entry.color.b, entry.color.a * currentAlpha);
		
		return entry;
	}
	
	private Entry CreateEntry()
	{
		Entry entry;
		
		if (_unusedEntries.Count > 0)
		{
			entry = _unusedEntries[0];
			_unusedEntries.RemoveAt(0);
		}
		else
		{
			entry = new Entry();
		}
		
		_usedEntries.Add(entry);
		return entry;
	}
	
	/// <summary>
	/// The plume is unparented before the callback runs, so the callback gets a detached widget.
	/// </summary>
	private void KillEntry(Entry entry)
	{
		var plume = entry.plume;
		
		plume.transform.parent = null;
		
		if (entry.animationEndDelegate != null)
		{
			entry.animationEndDelegate(plume);
		}
		
		_usedEntries.Remove(entry);
		_unusedEntries.Add(entry);
	}
	
	private Vector3 GetRenderPosition(Vector3 plumePosition)
	{
		var screenPoint = referenceCamera.WorldToScreenPoint(plumePosition);
		// The screen point is scaled by the quotient of the two cameras' pixel heights.
		var scaleFactor = renderCamera.pixelHeight / referenceCamera.pixelHeight;
		var screenCenter = new Vector3(renderCamera.pixelWidth / 2.0f, renderCamera.pixelHeight / 2.0f, 0.0f);
		
		// Subtracting the render camera's centre puts the origin in the middle of the screen,
		// matching local positions under that camera.
		return screenPoint * scaleFactor - screenCenter;
	}
}
