// Stand-in for Unity's colliders and Bounds. A collider keeps its shape and flags; its bounds are the
// world-space box around its shape as its transform places it. Nothing collides (no physics step).
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 centerField;
        Vector3 extentsField;

        public Bounds(Vector3 center, Vector3 size)
        {
            centerField = center;
            extentsField = size * 0.5f;
        }

        public Vector3 center { get { return centerField; } }

        public Vector3 size { get { return extentsField * 2f; } }

        public Vector3 min { get { return centerField - extentsField; } }

        internal Vector3 max { get { return centerField + extentsField; } }

        void SetMinMax(Vector3 min, Vector3 max)
        {
            extentsField = (max - min) * 0.5f;
            centerField = min + extentsField;
        }

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        // The smallest box holding the given points.
        internal static Bounds Around(Vector3[] points)
        {
            Vector3 lo = points[0], hi = points[0];
            foreach (Vector3 p in points)
            {
                lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
                hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
            }
            var b = new Bounds();
            b.SetMinMax(lo, hi);
            return b;
        }
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }

        // The Rigidbody on this object or the nearest parent, as Unity attaches a collider to it.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        // The shape as a box in local space (centre and half size); a plain collider is a point.
        internal virtual void LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = Vector3.zero;
            extents = Vector3.zero;
        }

        public Bounds bounds
        {
            get
            {
                LocalBox(out Vector3 c, out Vector3 e);
                var corners = new Vector3[8];
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z));
                    corners[i] = transform.TransformPoint(corner);
                }
                return Bounds.Around(corners);
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 lo = b.min, hi = b.max;
            return new Vector3(Math.Clamp(position.x, lo.x, hi.x), Math.Clamp(position.y, lo.y, hi.y), Math.Clamp(position.z, lo.z, hi.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // Half the size, as the old BoxCollider.extents gave it.
        public Vector3 extents { get { return size * 0.5f; } }

        internal override void LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = this.center;
            extents = size * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override void LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = this.center;
            extents = new Vector3(radius, radius, radius);
        }
    }

    // Upright along the local y axis, Unity's default direction.
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override void LocalBox(out Vector3 center, out Vector3 extents)
        {
            center = this.center;
            extents = new Vector3(radius, Math.Max(radius, height * 0.5f), radius);
        }
    }
}
