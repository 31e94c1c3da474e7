// Stand-in for Unity UI's canvas and graphics (not the real renderer): Canvas, CanvasGroup, Graphic, Image, RawImage, Text hold what the game sets.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    /// <summary>Read by the UI pointer (blocksRaycasts) and by Selectable.IsInteractable (interactable).</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>False: pointer hits pass through to what is behind (the stand-in: the parent).</summary>
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual void SetNativeSize() { }

        protected void SetSize(float w, float h)
        {
            var rt = rectTransform;
            if (rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(w, h);
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>Size = the sprite's pixel size (sprite and canvas both at 100 pixels per unit).</summary>
        public override void SetNativeSize()
        {
            if (sprite != null) SetSize(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

        public override void SetNativeSize()
        {
            if (texture != null) SetSize(Mathf.Round(texture.width * uvRect.width), Mathf.Round(texture.height * uvRect.height));
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
