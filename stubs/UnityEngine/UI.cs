// Stand-in for UnityEngine.UI and the Canvas types (the Unity engine is not available here): UI parts
// keep their state (colour, sprite, fill, interactable, alpha...); nothing is drawn. Button presses come
// from the host as Button.onClick.Invoke().
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color graphicColor = Color.white;
        bool isRaycastTarget = true;

        public virtual Color color
        {
            get { return graphicColor; }
            // Only stores the colour, unlike Unity, whose setter also marks the graphic's vertices
            // for rebuilding.
            set { graphicColor = value; }
        }

        public virtual bool raycastTarget
        {
            get { return isRaycastTarget; }
            set { isRaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : UIBehaviour
    {
        /// <summary>
        /// Only stores the flag, unlike Unity, whose setter also updates the selectable's
        /// transition state when the value changes.
        /// </summary>
        public bool interactable { get; set; } = true;

        // As Unity's: interactable, and no enabled CanvasGroup above it switches interaction off.
        public bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable)
                    {
                        return false;
                    }
                    if (g.enabled && g.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }
    }
}
