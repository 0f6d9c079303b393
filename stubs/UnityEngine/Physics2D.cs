// Stand-in for the Unity engine (UnityEngine): plain 2D physics (Rigidbody2D, Collider2D, BoxCollider2D, Collision2D, ContactPoint2D) and its step.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public float drag;
        public float gravityScale = 1;
        public Vector2 velocity;
        public float angularVelocity;
        public float inertia = 1;

        internal Vector2 force;

        public void AddForce(Vector2 force) {
            this.force += force;
        }

        // Force only: no torque.
        public void AddForceAtPosition(Vector2 force, Vector2 position) {
            this.force += force;
        }
    }

    public abstract class Collider2D : Component
    {
        public bool enabled = true;

        internal abstract void GetBox(out Vector2 min, out Vector2 max);

        // The Rigidbody2D on this object or its nearest ancestor that has one; null for a static collider.
        internal Rigidbody2D Body {
            get {
                for (Transform t = transform; t != null; t = t.parent) {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null) {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    // An axis-aligned box at transform.position + center * |lossyScale|, sized size * |lossyScale|.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 center;
        public Vector2 size = new Vector2(1, 1);

        internal override void GetBox(out Vector2 min, out Vector2 max) {
            Vector3 s = transform.lossyScale;
            float sx = Math.Abs(s.x);
            float sy = Math.Abs(s.y);
            Vector2 c = (Vector2)transform.position + new Vector2(center.x * sx, center.y * sy);
            Vector2 half = new Vector2(size.x * sx, size.y * sy) / 2;
            min = c - half;
            max = c + half;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    internal static class Physics2DWorld
    {
        private static readonly Vector2 gravity = new Vector2(0, -9.81f);
        private const float touchMargin = 0.001f;

        // Pairs of colliders that touched in the last step.
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Integrates the bodies of active scene objects, pushes bodies out of static colliders, and sends
        // OnCollisionEnter2D for the pairs that began to touch.
        internal static void Step(float dt) {
            Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
            Vector3[] positions = new Vector3[bodies.Length];
            for (int i = 0; i < bodies.Length; i++) {
                Rigidbody2D body = bodies[i];
                body.velocity += (body.force / body.mass + gravity * body.gravityScale) * dt;
                body.velocity *= 1 / (1 + body.drag * dt);
                body.force = Vector2.zero;
                positions[i] = body.transform.position + (Vector3)(body.velocity * dt);
            }
            // Parents first, so that moving a parent body does not move its child bodies a second time.
            foreach (int i in Enumerable.Range(0, bodies.Length).OrderBy(i => Depth(bodies[i].transform))) {
                bodies[i].transform.position = positions[i];
            }

            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            HashSet<(Collider2D, Collider2D)> nowTouching = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D, ContactPoint2D)> begun = new List<(Collider2D, Collider2D, ContactPoint2D)>();
            List<(Rigidbody2D, Vector2, float)> pushes = new List<(Rigidbody2D, Vector2, float)>();
            for (int i = 0; i < colliders.Length; i++) {
                for (int j = i + 1; j < colliders.Length; j++) {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    Rigidbody2D bodyA = a.Body;
                    Rigidbody2D bodyB = b.Body;
                    if ((bodyA == null && bodyB == null) || object.ReferenceEquals(bodyA, bodyB)) {
                        continue;
                    }
                    ContactPoint2D contact;
                    float overlap;
                    if (!Touch(a, b, out contact, out overlap)) {
                        continue;
                    }
                    if (bodyA == null) {
                        pushes.Add((bodyB, Vector2.zero - contact.normal, overlap));
                    } else if (bodyB == null) {
                        pushes.Add((bodyA, contact.normal, overlap));
                    }
                    nowTouching.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a))) {
                        begun.Add((a, b, contact));
                    }
                }
            }
            touching = nowTouching;

            // The receivers see the velocities of the impact; the contacts take them away after.
            foreach ((Collider2D a, Collider2D b, ContactPoint2D contact) in begun) {
                Send(a, b, contact);
                ContactPoint2D reverse = contact;
                reverse.normal = Vector2.zero - contact.normal;
                Send(b, a, reverse);
            }
            foreach ((Rigidbody2D body, Vector2 normal, float overlap) in pushes) {
                PushOut(body, normal, overlap);
            }
        }

        private static int Depth(Transform t) {
            int depth = 0;
            for (; t.parent != null; t = t.parent) {
                depth++;
            }
            return depth;
        }

        // Whether the boxes overlap or touch; the contact's normal points from b toward a along the axis
        // of least overlap, its point is the middle of the overlap.
        private static bool Touch(Collider2D a, Collider2D b, out ContactPoint2D contact, out float overlap) {
            Vector2 minA, maxA, minB, maxB;
            a.GetBox(out minA, out maxA);
            b.GetBox(out minB, out maxB);
            float overlapX = Math.Min(maxA.x, maxB.x) - Math.Max(minA.x, minB.x);
            float overlapY = Math.Min(maxA.y, maxB.y) - Math.Max(minA.y, minB.y);
            contact = new ContactPoint2D();
            contact.point = new Vector2((Math.Max(minA.x, minB.x) + Math.Min(maxA.x, maxB.x)) / 2,
                (Math.Max(minA.y, minB.y) + Math.Min(maxA.y, maxB.y)) / 2);
            if (overlapX < overlapY) {
                overlap = overlapX;
                contact.normal = new Vector2(minA.x + maxA.x < minB.x + maxB.x ? -1 : 1, 0);
            } else {
                overlap = overlapY;
                contact.normal = new Vector2(0, minA.y + maxA.y < minB.y + maxB.y ? -1 : 1);
            }
            return overlapX > -touchMargin && overlapY > -touchMargin;
        }

        // Moves the body out along the normal and takes away its velocity against the normal.
        private static void PushOut(Rigidbody2D body, Vector2 normal, float overlap) {
            if (overlap > 0) {
                body.transform.position += (Vector3)(normal * overlap);
            }
            float into = body.velocity.x * normal.x + body.velocity.y * normal.y;
            if (into < 0) {
                body.velocity -= normal * into;
            }
        }

        // To the receiver's object and, when it differs, its body's object; the collision names the other
        // collider's body object, or its own object when static.
        private static void Send(Collider2D receiver, Collider2D other, ContactPoint2D contact) {
            Collision2D collision = new Collision2D();
            Rigidbody2D otherBody = other.Body;
            collision.gameObject = otherBody != null ? otherBody.gameObject : other.gameObject;
            collision.contacts = new ContactPoint2D[] { contact };
            Rigidbody2D body = receiver.Body;
            List<GameObject> targets = new List<GameObject> { receiver.gameObject };
            if (body != null && body.gameObject != receiver.gameObject) {
                targets.Add(body.gameObject);
            }
            foreach (GameObject target in targets) {
                if (target.activeInHierarchy) {
                    target.CallOnBehaviours("OnCollisionEnter2D", collision);
                }
            }
        }
    }
}
