// Stand-in for the Unity engine: an orthographic camera and plain 2D boxes. Bodies move by their
// velocity each fixed step, with no gravity, friction, torque or collision response; overlapping
// boxes send the trigger and collision messages, and rays hit the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;

        /// <summary>
        /// Takes the first enabled camera whatever its tag, while Unity's Camera.main looks for a
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled);

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// Ignores the camera's rotation and maps as an unrotated orthographic view, while Unity
        /// uses the camera's full transform and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
    }

    /// <summary>A box of its size times its object's scale, around its object's position.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
        public bool isTrigger;

        internal Rect Box
        {
            get
            {
                Vector3 s = transform.lossyScale, p = transform.position;
                float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
                return new Rect(p.x - w / 2, p.y - h / 2, w, h);
            }
        }
    }

    public class BoxCollider2D : Collider2D { }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;

        /// <summary>Of mass 1: an impulse adds the force to the velocity; a force does so over one step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>Hits the box under the ray's point.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // Unity's 3D Raycast never reports 2D colliders; this stub hands the ray to the 2D
            // boxes and uses only its origin, not its direction.
            Collider2D c = Physics2D.ColliderAt(ray.origin);
            hitInfo = new RaycastHit { transform = c?.transform };
            return c != null;
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Engine.Live<Collider2D>().Where(c => c.enabled).ToList();

        /// <summary>The box nearest the camera (lowest z) that holds the point.</summary>
        internal static Collider2D ColliderAt(Vector3 p) => Colliders().Where(c => c.Box.Contains(p)).OrderBy(c => c.transform.position.z).FirstOrDefault();

        /// <summary>The first box along the ray, leaving out the one the ray starts in.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float best = distance;
            foreach (Collider2D c in Colliders())
            {
                Rect b = c.Box;
                if (b.Contains(origin))
                    continue;
                float near = 0, far = best;
                if (Slab(origin.x, direction.x, b.x, b.x + b.width, ref near, ref far) && Slab(origin.y, direction.y, b.y, b.y + b.height, ref near, ref far))
                {
                    best = near;
                    hit.collider = c;
                }
            }
            return hit;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-6f)
                return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        /// <summary>One fixed step: bodies move, then boxes that start or stop overlapping are told.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * dt);
                body.transform.Rotate(new Vector3(0, 0, body.angularVelocity * dt));
            }
            List<Collider2D> all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in all.Where(c => c.GetComponentInParent<Rigidbody2D>() != null))
                foreach (Collider2D b in all)
                    if (a != b && Overlaps(a.Box, b.Box))
                        now.Add(a.id < b.id ? (a, b) : (b, a));
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Vector2 point = Center(a.Box, b.Box);
                    Engine.SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = new[] { new ContactPoint2D { point = point } } });
                    Engine.SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = new[] { new ContactPoint2D { point = point } } });
                }
            }
            // Only pairs with a trigger hear of a separation here; Unity also sends
            // OnCollisionExit2D, which this stub never sends.
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
                if ((a.isTrigger || b.isTrigger) && a != null && b != null)
                {
                    Engine.SendAll(a.gameObject, "OnTriggerExit2D", b);
                    Engine.SendAll(b.gameObject, "OnTriggerExit2D", a);
                }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static bool Overlaps(Rect a, Rect b) => a.x <= b.x + b.width && b.x <= a.x + a.width && a.y <= b.y + b.height && b.y <= a.y + a.height;

        static Vector2 Center(Rect a, Rect b) => new Vector2((Math.Max(a.x, b.x) + Math.Min(a.x + a.width, b.x + b.width)) / 2, (Math.Max(a.y, b.y) + Math.Min(a.y + a.height, b.y + b.height)) / 2);
    }
}
