// Stand-in for the ScrollRectSnap script (not the real one): a ScrollRect that snaps horizontally to whole pages.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectSnap : ScrollRect
{
    public int horizontalPages = 1;
    /// <summary>Snap speed: the share of the way covered per second (higher = faster).</summary>
    public float smooth = 10f;
    /// <summary>Set to move to hIndex's page; cleared when it is reached.</summary>
    public bool forcePositionUpdate;
    int _hIndex;
    [NonSerialized] bool dragging;

    public int hIndex
    {
        get { return _hIndex; }
        set { _hIndex = Math.Clamp(value, 0, Math.Max(0, horizontalPages - 1)); }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        dragging = true;
        forcePositionUpdate = false;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        dragging = false;
        hIndex = (int)Math.Round(horizontalNormalizedPosition * (horizontalPages - 1));
        StopMovement();
        forcePositionUpdate = true;
    }

    void Update()
    {
        if (dragging || !forcePositionUpdate) return;
        float target = horizontalPages > 1 ? (float)hIndex / (horizontalPages - 1) : 0f;
        float p = horizontalNormalizedPosition;
        p += (target - p) * Math.Min(1f, smooth * Time.deltaTime);
        if (Math.Abs(target - p) < 0.001f) { p = target; forcePositionUpdate = false; }
        horizontalNormalizedPosition = p;
    }
}
