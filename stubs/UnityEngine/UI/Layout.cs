// Stand-in for Unity UI's layout groups (not the real layout system): a grid laid out again whenever its children or settings change.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>While enabled, places its active RectTransform children in LateUpdate when the set of children, the settings
    /// or its size changed (Unity rebuilds a dirty layout before drawing); a disabled group leaves the children where they are.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        [NonSerialized] string m_Key;

        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected abstract string Settings { get; }
        protected abstract void Arrange(List<RectTransform> children);

        void OnEnable() { m_Key = null; }

        void LateUpdate()
        {
            var rt = rectTransform;
            if (rt == null) return;
            var children = new List<RectTransform>();
            var key = Settings + "|" + rt.rect.width + "," + rt.rect.height;
            for (int i = 0; i < rt.childCount; i++)
                if (rt.GetChild(i) is RectTransform c && c.gameObject.activeInHierarchy) { children.Add(c); key += "," + c.GetInstanceID(); }
            if (key == m_Key) return;
            m_Key = key;
            Arrange(children);
        }
    }

    /// <summary>Cells from the upper left, row by row (Unity's default start corner, start axis and child alignment).</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
        public Constraint constraint = Constraint.Flexible;
        public int constraintCount = 2;

        protected override string Settings { get { return string.Join(",", cellSize.x, cellSize.y, spacing.x, spacing.y, constraint, constraintCount); } }

        protected override void Arrange(List<RectTransform> children)
        {
            Rect r = rectTransform.rect;
            int n = children.Count, cols;
            if (constraint == Constraint.FixedColumnCount) cols = constraintCount;
            else if (constraint == Constraint.FixedRowCount) cols = n > constraintCount ? (n + constraintCount - 1) / constraintCount : 1;
            else if (cellSize.x + spacing.x <= 0f) cols = int.MaxValue;
            else cols = Math.Max(1, (int)Math.Floor((r.width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            cols = Math.Max(1, cols);
            for (int i = 0; i < n; i++)
            {
                var c = children[i];
                c.anchorMin = c.anchorMax = new Vector2(0f, 1f);
                c.sizeDelta = cellSize;
                float x = r.xMin + (i % cols) * (cellSize.x + spacing.x) + cellSize.x * c.pivot.x;
                float y = r.yMax - (i / cols) * (cellSize.y + spacing.y) - cellSize.y * (1f - c.pivot.y);
                c.localPosition = new Vector3(x, y, c.localPosition.z);
            }
        }
    }
}
