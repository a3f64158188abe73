// Stand-in for the Unity engine (not Unity's code): colliders, ray casts against axis-aligned boxes, layers
// and mouse input, with only what the project's scripts, the example and the tests use.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component { }

    // An axis-aligned box of the given size around the object's position plus center; rotation and scale are
    // not applied.
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            direction.Normalize();
            (this.origin, this.direction) = (origin, direction);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        // The nearest box on a layer of the mask that the ray enters within maxDistance; as in the engine, a box
        // the ray starts inside is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            foreach (BoxCollider box in GameObject.all.Where(g => (layerMask & 1 << g.layer) != 0)
                         .SelectMany(g => g.GetComponents<BoxCollider>()))
            {
                float enter = float.NegativeInfinity, exit = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    float min = box.transform.position[i] + box.center[i] - box.size[i] / 2 - ray.origin[i];
                    (float toMin, float toMax) = (min / ray.direction[i], (min + box.size[i]) / ray.direction[i]);
                    if (float.IsNaN(toMin) || float.IsNaN(toMax)) continue; // parallel, on a face
                    enter = Math.Max(enter, Math.Min(toMin, toMax));
                    exit = Math.Min(exit, Math.Max(toMin, toMax));
                }

                if (enter < 0 || enter > exit) continue;
                maxDistance = enter;
                hitInfo.collider = box;
            }

            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] _layers =
            {"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player"};

        public static int NameToLayer(string layerName) => Array.IndexOf(_layers, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public static class Input
    {
        internal static int[] mouseButtonsDown = new int[0];
        public static bool GetMouseButtonDown(int button) => mouseButtonsDown.Contains(button);
    }
}
