// Stand-in for Unity's Camera and physics queries (Camera, LayerMask, Physics.RaycastAll, Ray, RaycastHit,
// Collider, Collision, Rigidbody): not Unity and no physics solver. A collider is a box (center, size) around
// its object; the host hands contacts on by sending OnTriggerEnter or OnCollisionEnter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float fieldOfView = 60;
        /// <summary>
        /// A fixed 1920 by 1080 screen, unlike Unity, where these follow the size of the screen or
        /// render target.
        /// </summary>
        public int pixelWidth = 1920, pixelHeight = 1080;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => PlayerLoop.objects.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var direction = new Vector3((2 * position.x / pixelWidth - 1) * tan * pixelWidth / pixelHeight,
                (2 * position.y / pixelHeight - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>The distance along the ray to this box, or -1 where the ray misses it.</summary>
        internal float Raycast(Ray ray)
        {
            var c = transform.position + center;
            float near = 0, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { c.x - size.x / 2, c.y - size.y / 2, c.z - size.z / 2 }, max = { c.x + size.x / 2, c.y + size.y / 2, c.z + size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(d[i]) < 1e-6f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        return -1;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            // A ray that starts inside the box gets distance 0 here, unlike Unity, whose raycasts
            // do not detect colliders that contain their origin.
            return near <= far ? near : -1;
        }
    }

    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public float mass = 1;

        public void MovePosition(Vector3 position) => transform.position = position;

        /// <summary>
        /// Applies the force once, divided by mass, as an impulse, and ignores isKinematic, unlike
        /// Unity's default force mode, which also scales by the fixed time step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force / mass;
    }

    public static class Physics
    {
        /// <summary>Every enabled collider in the scene that the ray meets within maxDistance.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (var go in PlayerLoop.objects.Where(g => g.activeInHierarchy))
                foreach (var collider in go.components.OfType<Collider>().Where(c => c.enabled))
                {
                    float distance = collider.Raycast(ray);
                    if (distance >= 0 && distance <= maxDistance)
                        hits.Add(new RaycastHit { collider = collider, distance = distance });
                }
            return hits.ToArray();
        }
    }
}
