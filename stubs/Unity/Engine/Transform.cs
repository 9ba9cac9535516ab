// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform. World position is the
// parents' positions plus local positions scaled by the parents' scales (rotation is kept but does
// not move children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Vector3 localScaleValue = Vector3.one;
        internal Vector3 localEulerValue;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
            {
                return;
            }
            Vector3 world = position;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                localScale = Divide(worldScale, newParent == null ? Vector3.one : newParent.lossyScale);
                position = world;
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Engine.ActivationChanged(gameObject, !wasActive);
            }
        }

        internal void Detach()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        public int GetSiblingIndex()
        {
            // A root always reports 0 here and SetSiblingIndex leaves it in place, while Unity
            // orders root transforms among the scene's roots.
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                return;
            }
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localEulerValue; }
            set { localEulerValue = value; }
        }

        /// <summary>
        /// Internal here, where Unity's lossyScale is public; scales multiply from the root down,
        /// e.g. a parent of (2,2,2) and a local scale of (3,1,1) give (6,2,2).
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return localPositionValue;
                }
                return parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPositionValue);
            }
            set
            {
                localPositionValue = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale);
            }
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public void Rotate(Vector3 eulers)
        {
            // Angles are only added, while Unity composes rotations about local axes, so its euler
            // angles can differ once more than one axis turns.
            localEulerValue += eulers;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        // Walks the children by index, as Unity does.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }
    }

    // Anchors and pivot sit in the centre: anchoredPosition is the local x and y, rect is centred
    // on the pivot and sized by sizeDelta.
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionValue.x, localPositionValue.y); }
            set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
        }

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }

        // Bottom left, top left, top right, bottom right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Vector3 centre = position;
            Vector3 half = Vector3.Scale(lossyScale, new Vector3(sizeDelta.x / 2, sizeDelta.y / 2, 0));
            fourCornersArray[0] = new Vector3(centre.x - half.x, centre.y - half.y, centre.z);
            fourCornersArray[1] = new Vector3(centre.x - half.x, centre.y + half.y, centre.z);
            fourCornersArray[2] = new Vector3(centre.x + half.x, centre.y + half.y, centre.z);
            fourCornersArray[3] = new Vector3(centre.x + half.x, centre.y - half.y, centre.z);
        }
    }

    public static class RectTransformUtility
    {
        // Maps the screen point across the rectangle's world corners.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // The camera is ignored and the answer is always true: half the screen width lands
            // midway between the left and right corners. Unity casts a ray from the camera onto
            // the rectangle's plane and returns false on a miss.
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            worldPoint = new Vector3(Mathf.Lerp(corners[0].x, corners[2].x, screenPoint.x / Screen.width),
                Mathf.Lerp(corners[0].y, corners[2].y, screenPoint.y / Screen.height), corners[0].z);
            return true;
        }
    }
}
