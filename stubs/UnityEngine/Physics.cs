// Stand-in of Unity's BoxCollider, Physics.Raycast and Collision (UnityEngine), written for this
// project's scripts; not Unity's code. Colliders are axis-aligned boxes; there is no simulation, the
// host reports hits with Engine.Collide.

namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        // Ray and box meet by the slab method; false when the box is behind or out of reach.
        internal bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 middle = transform.position;
            Vector3 half = Vector3.Scale(size, scale) * 0.5f;
            // Because near starts at 0, a ray whose origin is inside the box hits it at distance
            // 0. Unity's raycast does not report a collider that the ray starts inside.
            float near = 0f;
            float far = maxDistance;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float min = middle[axis] - Mathf.Abs(half[axis]);
                float max = middle[axis] + Mathf.Abs(half[axis]);
                if (Mathf.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < min || origin[axis] > max)
                        return false;
                    continue;
                }
                float t1 = (min - origin[axis]) / direction[axis];
                float t2 = (max - origin[axis]) / direction[axis];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far)
                    return false;
            }
            distance = near;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (BoxCollider box in Object.FindObjectsByType<BoxCollider>(FindObjectsSortMode.None))
            {
                if (box.Raycast(origin, dir, maxDistance, out float distance) && (!found || distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * distance, distance = distance, collider = box };
                }
            }
            return found;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        private readonly ContactPoint contact;

        internal Collision(Vector3 relativeVelocity, Vector3 point)
        {
            this.relativeVelocity = relativeVelocity;
            contact = new ContactPoint { point = point };
        }

        public Vector3 relativeVelocity { get; }

        /// <summary>
        /// The index is ignored and the single contact is returned, while Unity's collisions can
        /// carry several contacts.
        /// </summary>
        public ContactPoint GetContact(int index) => contact;
    }
}
