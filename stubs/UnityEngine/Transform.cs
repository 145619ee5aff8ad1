// Plain stand-in for the Unity engine: Transform and RectTransform (rotation about Z only).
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

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform is not null)
                    t = t.parentTransform;
                return t;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        // A direct child by name, or a path of names separated by '/'.
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.go.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
                return;
            for (Transform t = newParent; t is not null; t = t.parentTransform)
            {
                if (t == this)
                {
                    Debug.LogError("SetParent would make " + go.name + " its own ancestor");
                    return;
                }
            }
            Vector3 worldPos = position;
            float worldAngle = rotation.angle;
            Vector3 worldScale = lossyScale;
            bool wasActive = go.activeInHierarchy;

            if (parentTransform is not null)
                parentTransform.children.Remove(this);
            else
                EngineHost.RemoveRoot(go);
            parentTransform = newParent;
            if (newParent is not null)
                newParent.children.Add(this);
            else if (!go.isPrefab)
                EngineHost.AddRoot(go);
            EngineHost.StructureChanged();

            if (worldPositionStays)
            {
                Vector3 parentScale = newParent is null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                rotation = new Quaternion(worldAngle);
                position = worldPos;
            }

            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive)
                EngineHost.Activate(go);
            else if (wasActive && !nowActive)
                EngineHost.Deactivate(go);
        }

        static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentTransform is null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        // Rotation is ignored when combining scales, which is exact for the game's axis-aligned use.
        public Vector3 lossyScale => parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => Vector3.forward;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
            return parentTransform is null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform is null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Divide(p.x, localScl.x), Divide(p.y, localScl.y), Divide(p.z, localScl.z));
        }

        // Moves along the object's own axes (Unity's default Space.Self), unscaled.
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        /// <summary>
        /// The x and y angles are dropped in this stub; Unity would rotate the object about those
        /// axes as well.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRot = new Quaternion(localRot.angle + zAngle);

        /// <summary>
        /// Only the sign of axis.z is used in this stub, so any axis turns the object about Z;
        /// Unity rotates about the given axis.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => Rotate(0f, 0f, axis.z < 0f ? -angle : angle);

        internal void CopyPose(Transform from)
        {
            localPos = from.localPos;
            localRot = from.localRot;
            localScl = from.localScl;
            if (this is RectTransform rt && from is RectTransform frt)
            {
                rt.pivot = frt.pivot;
                rt.sizeDelta = frt.sizeDelta;
            }
        }

        // Swaps a plain Transform for a RectTransform in place, keeping parent and children.
        internal RectTransform ConvertToRect()
        {
            var rt = new RectTransform();
            rt.go = go;
            rt.CopyPose(this);
            rt.parentTransform = parentTransform;
            if (parentTransform is not null)
                parentTransform.children[parentTransform.children.IndexOf(this)] = rt;
            foreach (Transform child in children)
            {
                child.parentTransform = rt;
                rt.children.Add(child);
            }
            children.Clear();
            destroyed = true;
            EngineHost.StructureChanged();
            return rt;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        // Width and height come from sizeDelta; anchors are not modelled.
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
