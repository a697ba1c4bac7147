// Stand-in for Unity's math types: vectors, rotations, bounds, rays, rectangles, colours, layers and Mathf.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public float this[int index] => index == 0 ? x : index == 1 ? y : z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    /// <summary>
    /// Keeps the rotation as Euler angles in degrees, each in [0, 360).
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(Repeat(x), Repeat(y), Repeat(z)) };
        }

        /// <summary>
        /// Zero faces +z; the yaw turns towards +x.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            var flat = MathF.Sqrt(forward.x * forward.x + forward.z * forward.z);
            return Euler(-MathF.Atan2(forward.y, flat) * Mathf.Rad2Deg, MathF.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0f);
        }

        private static float Repeat(float angle)
        {
            return (angle % 360f + 360f) % 360f;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public void Encapsulate(Bounds bounds)
        {
            var newMin = Vector3.Min(min, bounds.min);
            var newMax = Vector3.Max(max, bounds.max);
            center = (newMin + newMax) * 0.5f;
            size = newMax - newMin;
        }

        public Vector3 ClosestPoint(Vector3 point)
        {
            return Vector3.Max(min, Vector3.Min(point, max));
        }

        /// <summary>
        /// The slab test: the distance along the ray to where it enters the box.
        /// </summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            var near = float.NegativeInfinity;
            var far = float.PositiveInfinity;
            for (var axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis], direction = ray.direction[axis];
                if (direction == 0f)
                {
                    if (origin < min[axis] || origin > max[axis])
                        far = float.NegativeInfinity;
                    continue;
                }
                float first = (min[axis] - origin) / direction, second = (max[axis] - origin) / direction;
                near = MathF.Max(near, MathF.Min(first, second));
                far = MathF.Min(far, MathF.Max(first, second));
            }
            distance = MathF.Max(near, 0f);
            return near <= far && far >= 0f;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    /// <summary>
    /// Each new layer name gets the next index after Default (0).
    /// </summary>
    public struct LayerMask
    {
        private static readonly List<string> Names = new List<string> { "Default" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName)
        {
            if (!Names.Contains(layerName))
                Names.Add(layerName);
            return Names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Aggregate(0, (mask, layerName) => mask | 1 << NameToLayer(layerName));
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float f) => MathF.Abs(f);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    }
}
