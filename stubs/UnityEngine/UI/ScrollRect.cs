// Stand-in for UnityEngine.UI.ScrollRect (not the real one): drags move the content, normalized positions as Unity computes them; no inertia.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        /// <summary>Elastic is kept inside the bounds like Clamped (where Unity's elastic content comes to rest).</summary>
        public MovementType movementType = MovementType.Elastic;
        public bool inertia = true;
        public float elasticity = 0.1f;
        public float decelerationRate = 0.135f;
        public Vector2 velocity;

        [NonSerialized] bool m_Dragging;
        [NonSerialized] Vector2 m_CursorStart;
        [NonSerialized] Vector3 m_ContentStart;

        RectTransform viewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        public void StopMovement() { velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            m_CursorStart = eventData.pressPosition;
            m_ContentStart = content.localPosition;
            m_Dragging = true;
        }

        /// <summary>The content follows the pointer from where it was pressed, on the enabled axes, kept inside the bounds
        /// unless Unrestricted.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !m_Dragging || content == null) return;
            Vector3 cur = content.localPosition;
            Vector2 d = eventData.position - m_CursorStart;
            float dx = horizontal ? m_ContentStart.x + d.x - cur.x : 0f;
            float dy = vertical ? m_ContentStart.y + d.y - cur.y : 0f;
            if (movementType != MovementType.Unrestricted)
            {
                if (horizontal) dx += Offset(0, dx);
                if (vertical) dy += Offset(1, dy);
            }
            content.localPosition = cur + new Vector3(dx, dy, 0f);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        /// <summary>View and content extent along an axis (0 = x, 1 = y) in the view's space; content smaller than the view
        /// counts as the view's size, placed by its pivot (Unity's UpdateBounds).</summary>
        void Extent(int axis, out float vMin, out float vSize, out float cMin, out float cSize)
        {
            var v = viewRect;
            Rect vr = v.rect, cr = content.rect;
            Vector3 a = v.InverseTransformPoint(content.TransformPoint(new Vector3(cr.xMin, cr.yMin, 0f)));
            Vector3 b = v.InverseTransformPoint(content.TransformPoint(new Vector3(cr.xMax, cr.yMax, 0f)));
            bool x = axis == 0;
            vMin = x ? vr.xMin : vr.yMin;
            vSize = x ? vr.width : vr.height;
            cMin = x ? Math.Min(a.x, b.x) : Math.Min(a.y, b.y);
            cSize = x ? Math.Abs(b.x - a.x) : Math.Abs(b.y - a.y);
            if (cSize < vSize)
            {
                cMin -= (vSize - cSize) * (x ? content.pivot.x : content.pivot.y);
                cSize = vSize;
            }
        }

        float GetNormalized(int axis)
        {
            if (content == null) return 0f;
            Extent(axis, out float vMin, out float vSize, out float cMin, out float cSize);
            if (cSize <= vSize) return vMin > cMin ? 1f : 0f;
            return (vMin - cMin) / (cSize - vSize);
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            Extent(axis, out float vMin, out float vSize, out float cMin, out float cSize);
            float d = vMin - value * (cSize - vSize) - cMin;
            if (Math.Abs(d) <= 0.01f) return;
            var p = content.localPosition;
            if (axis == 0) { p.x += d; velocity.x = 0f; } else { p.y += d; velocity.y = 0f; }
            content.localPosition = p;
        }

        /// <summary>How far to push the content back so that, moved by `delta`, it still covers the view.</summary>
        float Offset(int axis, float delta)
        {
            Extent(axis, out float vMin, out float vSize, out float cMin, out float cSize);
            float min = cMin + delta, max = min + cSize;
            if (min > vMin) return vMin - min;
            if (max < vMin + vSize) return vMin + vSize - max;
            return 0f;
        }
    }
}
