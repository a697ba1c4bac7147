// Stand-in for Unity's physics queries, colliders, rigidbodies, renderers and the camera, tested on axis-aligned bounds.
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class Rigidbody : Component
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Bounds bounds;
    }

    public class MeshRenderer : Renderer
    {
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest active collider on a layer in the mask that the ray enters.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var nearest = float.PositiveInfinity;
            foreach (var collider in InMask(layerMask))
            {
                if (collider.bounds.IntersectRay(ray, out var distance) && distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.point = ray.GetPoint(distance);
                }
            }
            return nearest < float.PositiveInfinity;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return InMask(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).magnitude <= radius).ToArray();
        }

        private static System.Collections.Generic.IEnumerable<Collider> InMask(int layerMask)
        {
            return EngineLoop.Active<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0);
        }
    }

    /// <summary>
    /// A camera looking straight down: screen up is world +z, and orthographicSize is the distance
    /// in world units from the screen's centre to its top.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5f;

        public static Camera main => EngineLoop.Active<Camera>().FirstOrDefault();

        public Ray ScreenPointToRay(Vector3 position)
        {
            var unitsPerPixel = orthographicSize / (Screen.height / 2f);
            var offset = new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, 0f, (position.y - Screen.height / 2f) * unitsPerPixel);
            return new Ray(transform.position + offset, Vector3.down);
        }
    }
}
