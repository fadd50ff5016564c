/*
 * Runs a horizontal carousel over the child BoxColliders of a FlowLayout. While scrolling, each
 * frame it reshapes every item by its distance from the panel centre, repositions the layout, and
 * slides the clipped UIPanel until the focused item is centred. Once centred it stops, but resumes
 * if the panel is dragged away. Awake records every item's original position, scale and size so
 * the effects always start from those values. Save and Restore keep the focus, panel offset and
 * scroll state in the user preference service.
 * A drag on an item moves the panel and focuses the item nearest the centre, which is centred once
 * released; a wheel scroll steps the focus.
 */
using commons.services;
using System;
using game.services;
using UnityEngine;
using System.Collections.Generic;
using utils;

[RequireComponent(typeof(FlowLayout))]
public class MagneticGrid : MonoBehaviour
{
    /// <summary>
    /// Multiplies the remaining world-space gap before it is added to the panel's local x each
    /// frame; for example a gap of 0.05 with 40 moves the panel by 2.
    /// </summary>
    public float speedFactor = 40f;

    public enum ScrollState
    {
        Stopped,
        Scrolling
    }

    private const String MAGNETIC_GRID_PREFERENCES = "Magnetic grid preferences";
    private const int FORMAT_VERSION = 1;
    private const float DELAY_BEFORE_ITEM_READY = 0.2f;
    /// <summary>
    /// Distance below which the focused item counts as centred, and drift of the stopped panel
    /// above which scrolling resumes.
    /// </summary>
    private const float EPSILON = 0.01f;

    /// <summary>
    /// Each curve is read at an item's horizontal distance from the centre divided by its own
    /// width, so an item 0.3 away with a width of 0.6 reads the curve at 0.5.
    /// </summary>
    public float alphaCurveApplicationWidth;
    public AnimationCurve alphaCurve;
    public float yPositionCurveApplicationWidth;
    public AnimationCurve yPositionCurve;
    public float scaleCurveApplicationWidth;
    public AnimationCurve scaleCurve;
    public float spacingCurveApplicationWidth;
    public AnimationCurve spacingCurve;

    private ScrollState _scrollState = ScrollState.Scrolling;
    private Vector3 _lastContainerPosition;
    private Vector3 _containerCenter;
    private Dictionary<BoxCollider, Vector3> _itemsPositions;
    private Dictionary<BoxCollider, Vector3> _itemsScale;
    private Dictionary<BoxCollider, Vector3> _itemsSize;
    private List<BoxCollider> _items = new List<BoxCollider>();
    private int _focusedItemIndex = 0;
    private bool _pressed;

    // Properties used outside MagneticGrid class
    public event Action<MagneticGrid, ScrollState> scrollStateChangedEvent;

    public ScrollState scrollState
    {
        get
        {
            return _scrollState;
        }
        set
        {
            // Listeners hear only real changes; entering Stopped also stores the panel's local
            // position as the reference Update compares against to detect a drag.
            if (_scrollState != value)
            {
                _scrollState = value;
                if (scrollStateChangedEvent != null)
                {
                    scrollStateChangedEvent(this, _scrollState);
                }
                if (_scrollState == ScrollState.Stopped)
                {
                    _lastContainerPosition = container.transform.localPosition;
                }
            }
        }
    }

    public UIPanel container
    {
        get;
        private set;
    }

    public int focusedItemIndex
    {
        get
        {
            return _focusedItemIndex;
        }
        set
        {
            // Clamped into 0..count-1, and 0 when there are no items; for example 7 with 5 items
            // becomes 4. A real change restarts scrolling so Update slides to the new item.
            int newFocusedItemIndex = Mathf.Clamp(value, 0, Mathf.Max(0, _items.Count - 1));
            if (_focusedItemIndex != newFocusedItemIndex)
            {
                _focusedItemIndex = newFocusedItemIndex;
                scrollState = ScrollState.Scrolling;
            }
        }
    }

    public BoxCollider focusedItem
    {
        get
        {
            // Needs at least one item, as the list is indexed directly.
            return _items[focusedItemIndex];
        }
    }

    public int itemCount
    {
        get
        {
            return _items.Count;
        }
    }
    // Code
    private void Awake()
    {
        // Prepare items
        container = GameObjectHelper.GetComponentInParents<UIPanel>(gameObject);
        for (int index = 0; index < gameObject.transform.childCount; index++)
        {
            BoxCollider childCollider = gameObject.transform.GetChild(index).gameObject.GetComponent<BoxCollider>();
            if (childCollider != null)
            {
                _items.Add(childCollider);
            }
        }
        // Items follow name order, not hierarchy order, so the indices used for focus and GetItem
        // refer to this sorted list.
        _items.Sort((BoxCollider i1, BoxCollider i2) => {
            return i1.name.CompareTo(i2.name);
        });
        _itemsPositions = new Dictionary<BoxCollider, Vector3>();
        _itemsScale = new Dictionary<BoxCollider, Vector3>();
        _itemsSize = new Dictionary<BoxCollider, Vector3>();
        // The dictionaries keep the untouched values so each effect is computed from them rather
        // than building up frame after frame.
        for (int index = 0; index < itemCount; index++)
        {
            BoxCollider item = _items[index];
            _itemsPositions[item] = item.transform.localPosition;
            _itemsScale[item] = item.transform.localScale;
            _itemsSize[item] = item.size;
            UIEventForwarder forwarder = item.GetComponent<UIEventForwarder>();
            if (forwarder != null)
            {
                forwarder.pressedEvent += (UIEventForwarder f, bool pressed) => _pressed = pressed;
                forwarder.draggedEvent += OnItemDragged;
                // A wheel rolled towards the user (negative delta) steps to the next item, as a drag to the left does.
                forwarder.scrolledEvent += (UIEventForwarder f, float delta) => focusedItemIndex -= Math.Sign(delta);
            }
        }

        // Re-initialize container center for each scene (in Awake event)
        _containerCenter = container.transform.position;
    }

    private void Update()
    {
        if (scrollState == ScrollState.Scrolling)
        {
            // Scale and collider width are set before Reposition so the layout runs with this
            // frame's values; the y offset is applied afterwards.
            for (int index = 0; index < itemCount; index++)
            {
                ApplyEffectBeforeGridReposition(_items[index]);
            }
            GetComponent<FlowLayout>().Reposition();
            for (int index = 0; index < itemCount; index++)
            {
                ApplyEffectAfterGridReposition(_items[index]);
            }
        }
        else
        {
            float elasticityOffsetX = _lastContainerPosition.x - container.transform.localPosition.x;
            // Any drift beyond EPSILON, such as from dragging the panel, restarts scrolling, which
            // then pulls the focused item back to the centre.
            if (Mathf.Abs(elasticityOffsetX) > EPSILON)
            {
                scrollState = ScrollState.Scrolling;
            }
        }

        if (scrollState == ScrollState.Scrolling && !_pressed)
        {
            float requiredTranslation = _containerCenter.x - focusedItem.transform.position.x;
            MoveContainer(requiredTranslation * speedFactor);

            if (Mathf.Abs(requiredTranslation) < EPSILON)
            {
                scrollState = ScrollState.Stopped;
            }
        }
    }

    private void MoveContainer(float offsetX)
    {
        container.transform.localPosition += new Vector3(offsetX, 0, 0);
        // The clip range is shifted by the opposite amount so the visible window stays in
        // place while its contents move.
        Vector4 newClipRange = container.clipRange;
        newClipRange.x -= offsetX;
        container.clipRange = newClipRange;
    }

    private void OnItemDragged(UIEventForwarder forwarder, Vector2 delta)
    {
        MoveContainer(delta.x);
        // The focus follows the item nearest the centre, which Update centres once the item is released.
        int nearestIndex = focusedItemIndex;
        for (int index = 0; index < itemCount; index++)
        {
            if (Mathf.Abs(_containerCenter.x - _items[index].transform.position.x) < Mathf.Abs(_containerCenter.x - _items[nearestIndex].transform.position.x))
            {
                nearestIndex = index;
            }
        }
        focusedItemIndex = nearestIndex;
    }

    public void Save()
    {
        SavePreferences();
    }

    public void Restore()
    {
        LoadPreferences();
    }

    private void ApplyEffectBeforeGridReposition(BoxCollider item)
    {
        // Get each item that can be visible
        UIWidget[] itemWidgets = item.gameObject.GetComponentsInChildren<UIWidget>();

        // Alpha
        float opacityOffset = Mathf.Abs(_containerCenter.x - item.transform.position.x);
        float newAlpha = alphaCurve.Evaluate(opacityOffset / alphaCurveApplicationWidth);
        for (int itemWidgetIndex = 0; itemWidgetIndex < itemWidgets.Length; itemWidgetIndex++)
        {
            UIWidget itemWidget = itemWidgets[itemWidgetIndex];
            itemWidget.color = new Color(itemWidget.color.r, itemWidget.color.g, itemWidget.color.b, newAlpha);
        }

        // Scale
        Vector3 scale = _itemsScale[item];
        float scaleOffset = Mathf.Abs(_containerCenter.x - item.transform.position.x);
        float newScale = scaleCurve.Evaluate(scaleOffset / scaleCurveApplicationWidth);
        item.transform.localScale = scale * newScale;

        // Spacing
        Vector3 size = _itemsSize[item];
        float spacingOffset = Mathf.Abs(_containerCenter.x - item.transform.position.x);
        float newSpacing = spacingCurve.Evaluate(spacingOffset / spacingCurveApplicationWidth);
        // The collider's x size grows by the curve value times 100; starting from the stored size
        // keeps this from accumulating.
        item.size = size + new Vector3(newSpacing * 100, 0, 0);
    }

    private void ApplyEffectAfterGridReposition(BoxCollider item)
    {
        // Position y
        float offset = Mathf.Abs(_containerCenter.x - item.transform.position.x);
        Vector3 position = item.transform.localPosition;
        position.y = _itemsPositions[item].y + yPositionCurve.Evaluate(offset / yPositionCurveApplicationWidth);
        item.transform.localPosition = position;
    }

    private void SavePreferences()
    {
        // Get service reference
        UserPreferenceService preferenceService = game.services.ServiceRepository.GetService<UserPreferenceService>();

        // Start writing scene's state
        UserPreferencesBinaryWriter writer = UserPreferencesBinaryHelper.GetWriter(
            preferenceService,
            MAGNETIC_GRID_PREFERENCES, FORMAT_VERSION);

        // Fields are written as focus index, panel x offset from the centre, then scrolling flag;
        // LoadPreferences reads them back in that same order under the same name and version.
        writer.WriteInt(focusedItemIndex);
        writer.WriteFloat(container.transform.position.x - _containerCenter.x);
        writer.WriteBoolean(scrollState == ScrollState.Scrolling);

        // Write everything
        writer.Save();
    }

    private void LoadPreferences()
    {
        // Get service reference
        UserPreferenceService preferenceService = game.services.ServiceRepository.GetService<UserPreferenceService>();

        // Reader
        UserPreferencesBinaryReader reader = UserPreferencesBinaryHelper.GetReader(
            preferenceService,
            MAGNETIC_GRID_PREFERENCES, FORMAT_VERSION);
        // When the helper gives no reader, nothing is restored and the grid keeps its current
        // state.
        if (reader != null)
        {
            focusedItemIndex = reader.ReadInt();
            float containerX = reader.ReadFloat();
            // The panel is placed in world space at the recorded centre plus the saved x, so its y
            // and z become the centre's.
            container.transform.position = _containerCenter + new Vector3(containerX, 0, 0);
            bool shouldRestartScroll = reader.ReadBoolean();
            // Set last, so a saved Stopped state wins over the Scrolling that the focus assignment
            // may have started.
            scrollState = shouldRestartScroll ? ScrollState.Scrolling : ScrollState.Stopped;
        }
    }

    public BoxCollider GetItem(int index)
    {
        return _items[index];
    }
}
