// Stand-in for the Unity engine: 2D box colliders placed by their transforms, and ray casts
// against them, computed for real.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    /// <summary>A box of size, moved by offset, then scaled, turned and placed by its transform.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        Vector3 Center => transform.position + transform.rotation * new Vector3(offset.x * transform.localScale.x, offset.y * transform.localScale.y, 0);
        float HalfWidth => Math.Abs(size.x * transform.localScale.x) / 2;
        float HalfHeight => Math.Abs(size.y * transform.localScale.y) / 2;

        /// <summary>The smallest upright box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 across = transform.rotation * new Vector3(HalfWidth, 0, 0), up = transform.rotation * new Vector3(0, HalfHeight, 0);
                return new Bounds(Center, new Vector3(Math.Abs(across.x) + Math.Abs(up.x), Math.Abs(across.y) + Math.Abs(up.y), 0) * 2);
            }
        }

        /// <summary>Where a ray from outside first enters the box; no hit from inside or behind.</summary>
        internal RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Quaternion back = Quaternion.Inverse(transform.rotation);
            Vector3 o = back * ((Vector3)origin - Center), d = back * (Vector3)direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 normal = default;
            for (int axis = 0; axis < 2; axis++)
            {
                float start = axis == 0 ? o.x : o.y, step = axis == 0 ? d.x : d.y, half = axis == 0 ? HalfWidth : HalfHeight;
                if (Math.Abs(step) < 1e-9f)
                {
                    if (Math.Abs(start) > half) return default;
                    continue;
                }
                float enter = Math.Min((-half - start) / step, (half - start) / step), leave = Math.Max((-half - start) / step, (half - start) / step);
                if (enter > near)
                {
                    near = enter;
                    normal = axis == 0 ? new Vector3(-Math.Sign(step), 0, 0) : new Vector3(0, -Math.Sign(step), 0);
                }
                far = Math.Min(far, leave);
            }
            if (near < 0 || near > far) return default;
            return new RaycastHit2D { collider = this, distance = near, point = origin + direction * near, normal = transform.rotation * normal };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>The nearest solid box on a layer in layerMask that the ray enters within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction * (1 / direction.magnitude);
            RaycastHit2D nearest = default;
            foreach (BoxCollider2D box in Engine.Colliders())
            {
                if (box.isTrigger || (layerMask & 1 << box.gameObject.layer) == 0) continue;
                RaycastHit2D hit = box.Raycast(origin, direction);
                if (hit && hit.distance <= distance && (!nearest || hit.distance < nearest.distance)) nearest = hit;
            }
            return nearest;
        }
    }
}
