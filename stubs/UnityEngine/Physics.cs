// Stand-in for the Unity engine (UnityEngine): 3D ray casts against box colliders (Ray, RaycastHit, Physics, LayerMask, Collider, BoxCollider).
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) {
            this.origin = origin;
            // A zero direction gives NaN components here, where Unity's normalizing gives a zero
            // vector.
            this.direction = direction / direction.magnitude;
        }

        public Vector3 GetPoint(float distance) {
            return origin + direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) {
            // Only this one name is known, with a fixed layer number; Unity looks names up in the
            // project's layer settings.
            return layerName == "CountrySelector" ? 8 : -1;
        }
    }

    public static class Physics
    {
        // The nearest hit among the enabled colliders of active scene objects whose layer is in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -1) {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>()) {
                RaycastHit hit;
                // The default mask of -1 takes every layer here, where Unity's default leaves out
                // the Ignore Raycast layer.
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out hit, maxDistance)
                    && (!found || hit.distance < hitInfo.distance)) {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;

        public abstract Bounds bounds { get; }

        // Where the ray enters the box, within maxDistance; a ray starting inside the box gives no hit.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
            hitInfo = new RaycastHit();
            if (!enabled) {
                return false;
            }
            Bounds b = bounds;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] dir = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] center = { b.center.x, b.center.y, b.center.z };
            float[] extents = { b.extents.x, b.extents.y, b.extents.z };
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++) {
                float min = center[i] - extents[i];
                float max = center[i] + extents[i];
                if (dir[i] == 0) {
                    if (origin[i] < min || origin[i] > max) {
                        return false;
                    }
                    continue;
                }
                float t1 = (min - origin[i]) / dir[i];
                float t2 = (max - origin[i]) / dir[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            if (enter > exit || enter < 0 || enter > maxDistance) {
                return false;
            }
            hitInfo.collider = this;
            hitInfo.distance = enter;
            return true;
        }
    }

    // Placed at transform.position + center * |lossyScale|, sized size * |lossyScale|.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        public override Bounds bounds {
            get {
                Vector3 s = transform.lossyScale;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                Vector3 c = new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
                return new Bounds(transform.position + c, new Vector3(size.x * s.x, size.y * s.y, size.z * s.z));
            }
        }
    }
}
