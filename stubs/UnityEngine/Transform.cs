// Stand-in for UnityEngine.Transform and RectTransform (the Unity engine is not available here): a plain
// parent chain (world = parent world + parent rotation * (parent scale * local)), children in order,
// and the RectTransform layout values the game reads and writes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == other)
                {
                    return true;
                }
            }
            return false;
        }

        public Transform Find(string n)
        {
            string[] parts = n.Split('/');
            Transform t = this;
            foreach (string part in parts)
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        // Moves it to the end of its parent's children (drawn above its siblings).
        public void SetAsLastSibling()
        {
            // A root transform is left where it is here; Unity also moves a root object to the end
            // of its scene's root order.
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform)
            {
                return;
            }
            if (p != null && p.IsChildOf(this))
            {
                throw new InvalidOperationException("Cannot make a transform a child of itself or of its own child.");
            }
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
                World.MoveToScene(go, p.go.sceneData);
            }
            else if (go.sceneData == null)
            {
                World.MoveToScene(go, World.building ?? World.ActiveScene);
            }
            if (worldPositionStays)
            {
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                position = wp;
            }
            bool nowActive = go.activeInHierarchy;
            if (wasActive && !nowActive)
            {
                World.Deactivated(go);
            }
            else if (!wasActive && nowActive)
            {
                World.Activated(go);
            }
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // The scale is multiplied axis by axis and rotation is ignored; Unity derives
            // lossyScale from the full world matrix, so the two differ under a rotated parent with
            // uneven scale.
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            // The point is scaled by the world lossyScale, then turned by the world rotation;
            // Unity applies each level's scale and rotation in turn, and the results match only
            // when no rotated parent has uneven scale.
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        internal void CopyFrom(Transform source)
        {
            localPos = source.localPos;
            localRot = source.localRot;
            localScl = source.localScl;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        // The anchored position is kept as the local x/y (anchors meet at the parent's pivot here).
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // The size here is sizeDelta alone; in Unity, stretched anchors (anchorMin different
            // from anchorMax) add the parent's size times their spread.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        // The rectangle in world (screen) units, used by the event system's raycast.
        internal Rect WorldRect()
        {
            Vector3 p = position;
            Vector3 s = lossyScale;
            float w = sizeDelta.x * Math.Abs(s.x);
            float h = sizeDelta.y * Math.Abs(s.y);
            return new Rect(p.x - pivot.x * w, p.y - pivot.y * h, w, h);
        }

        internal void CopyRectFrom(RectTransform source)
        {
            anchorMin = source.anchorMin;
            anchorMax = source.anchorMax;
            pivot = source.pivot;
            sizeDelta = source.sizeDelta;
        }
    }
}
