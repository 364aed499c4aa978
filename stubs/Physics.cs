// Plain stand-in for the Unity engine (UnityEngine): box colliders and ray casts, the camera's rays,
// and the renderer settings that the scripts set. Nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
    public bool isTrigger;
    internal virtual Vector3 halfSize => new Vector3();
    Vector3 min => transform.position - halfSize;
    Vector3 max => transform.position + halfSize;

    internal bool Overlaps(Collider other)
    {
        for (int i = 0; i < 3; i++)
            if (min[i] >= other.max[i] || other.min[i] >= max[i])
                return false;
        return true;
    }

    // Distance along the ray to where it enters the box, if it meets it.
    internal bool Raycast(Ray ray, out float distance)
    {
        // Because near starts at 0, a ray that begins inside a box hits it at distance 0, unlike
        // Unity, whose ray casts miss colliders they start inside.
        float near = 0, far = float.PositiveInfinity;
        for (int i = 0; i < 3; i++)
        {
            float a = (min[i] - ray.origin[i]) / ray.direction[i], b = (max[i] - ray.origin[i]) / ray.direction[i];
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
        }
        distance = near;
        return near <= far;
    }
}

public class BoxCollider : Collider
{
    public Vector3 size = new Vector3(1, 1, 1);
    internal override Vector3 halfSize => size * 0.5f;
}

public class Collision
{
    public GameObject gameObject { get; internal set; }
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = Vector3.Normalize(direction); }
}

public struct RaycastHit
{
    public Vector3 point;
    public Transform transform;
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, Mathf.Infinity, ~0);

    // The nearest collider on the mask's layers that the ray meets within maxDistance.
    public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
    {
        hit = new RaycastHit();
        float nearest = maxDistance;
        foreach (var collider in Host.objects.Where(o => (layerMask & (1 << o.layer)) != 0).SelectMany(o => o.components.OfType<Collider>()))
            if (collider.Raycast(ray, out float distance) && distance <= nearest)
            {
                nearest = distance;
                hit = new RaycastHit { point = ray.origin + ray.direction * distance, transform = collider.transform };
            }
        return hit.transform != null;
    }
}

public class Camera : Component
{
    // A fixed screen of 800 x 600 pixels and a vertical field of view of 60 degrees.
    const float width = 800, height = 600;
    static readonly float perPixel = MathF.Tan(30 * Mathf.Deg2Rad) / (height / 2);

    public float nearClipPlane = 0.3f;

    public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();

    /// <summary>
    /// The ray starts at the camera's position, unlike Unity, whose rays start on the near clip
    /// plane.
    /// </summary>
    public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position,
        transform.rotation * new Vector3((position.x - width / 2) * perPixel, (position.y - height / 2) * perPixel, 1));

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        return new Vector3(width / 2 + p.x / p.z / perPixel, height / 2 + p.y / p.z / perPixel, p.z);
    }
}

public class LineRenderer : Component
{
    Vector3[] positions = new Vector3[2];

    public void SetPosition(int index, Vector3 position) => positions[index] = position;
    public Vector3 GetPosition(int index) => positions[index];
}

public class MeshRenderer : Component
{
    public bool enabled = true;
}

public enum FogMode { Linear = 1 }

public static class RenderSettings
{
    public static bool fog;
    public static Color fogColor, ambientLight;
    public static float fogDensity, haloStrength, flareStrength, fogStartDistance, fogEndDistance;
    public static FogMode fogMode;
}
