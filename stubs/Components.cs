// Stand-in for Unity's built-in components the game uses: Camera, Canvas, renderers, sprites, Animator,
// audio, Resources and 2D raycasts. They keep what the game sets so the start and the tests can read it;
// nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// This aspect is read-only and always the screen's ratio, while Unity's aspect can also be
        /// assigned.
        /// </summary>
        public float aspect => (float) Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        /// <summary>Orthographic: the screen's centre is the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Camera rotation is ignored here and every camera is treated as orthographic, while
            // Unity applies the camera's full transform and its perspective projection when set.
            var origin = transform.position;
            return new Vector3(
                origin.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                origin.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize,
                origin.z + p.z);
        }

        /// <summary>The inverse of ScreenToWorldPoint.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var origin = transform.position;
            return new Vector3(
                ((p.x - origin.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((p.y - origin.y) / (2 * orthographicSize) + 0.5f) * Screen.height,
                p.z - origin.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        [SerializeField] Material m_Material;

        public Material material
        {
            // The stored material is returned as it is, with a blank one made if none is set,
            // while Unity gives each renderer its own copy of the shared material on first access.
            get => m_Material ?? (m_Material = new Material());
            set => m_Material = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>Keeps the parameters and the state played, for the start and tests to read.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state;

        /// <summary>
        /// A trigger stays true until ResetTrigger, since no state machine consumes it, while in
        /// Unity a transition that uses it resets it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void Play(string stateName) => state = stateName;

        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool) v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float) v : 0;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int) v : 0;
    }

    public class AudioSource : Behaviour
    {
        public int played;

        public void Play() => played++;
        public void PlayOneShot(AudioClip clip) => played++;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object[]> registered = new Dictionary<string, Object[]>();

        /// <summary>What LoadAll finds under the path: the start or a test registers it.</summary>
        public static void Register(string path, params Object[] assets) => registered[path] = assets;

        public static T[] LoadAll<T>(string path) where T : Object =>
            registered.TryGetValue(path, out var assets) ? assets.OfType<T>().ToArray() : new T[0];
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>A box around its transform, not rotated.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>Every active box the ray crosses within distance, with where it enters.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var box in Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled))
            {
                var scale = box.transform.localScale;
                for (var p = box.transform.parent; p != null; p = p.parent) scale = Vector3.Scale(scale, p.localScale);
                var centre = (Vector2) box.transform.TransformPoint(box.offset);
                var half = new Vector2(Math.Abs(box.size.x * scale.x) / 2, Math.Abs(box.size.y * scale.y) / 2);
                float near = 0, far = distance;
                if (Slab(origin.x, dir.x, centre.x - half.x, centre.x + half.x, ref near, ref far) &&
                    Slab(origin.y, dir.y, centre.y - half.y, centre.y + half.y, ref near, ref far))
                {
                    hits.Add(new RaycastHit2D {collider = box, point = origin + dir * near, distance = near});
                }
            }
            return hits.ToArray();
        }

        static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-8f) return origin >= min && origin <= max;
            var t1 = (min - origin) / dir;
            var t2 = (max - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
