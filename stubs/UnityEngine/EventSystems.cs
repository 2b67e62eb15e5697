// Stand-in for UnityEngine.EventSystems (the Unity engine is not available here): EventSystem.current
// and a raycast over the live UI Graphics by their screen rectangles, topmost (last created) first.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected virtual void Awake()
        {
            if (current == null)
            {
                current = this;
            }
        }

        protected virtual void OnEnable()
        {
            current = this;
        }

        protected virtual void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        // Every active, enabled Graphic with raycastTarget whose screen rectangle holds the position and
        // that no CanvasGroup above keeps from blocking raycasts; the last created first (drawn on top).
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<GameObject> objects = World.objects;
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                GameObject go = objects[i];
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Graphic g = go.GetComponent<Graphic>();
                if (g == null || !g.enabled || !g.raycastTarget || !BlocksRaycasts(go.transform))
                {
                    continue;
                }
                if (((RectTransform)go.transform).WorldRect().Contains(eventData.position))
                {
                    raycastResults.Add(new RaycastResult { gameObject = go });
                }
            }
        }

        static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                    if (group.enabled && group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
