// Stand-in for UnityEngine's built-in components and assets: Camera (an orthographic screen mapping),
// colliders and Physics/Physics2D queries over the colliders in the hierarchy, Animator (records the
// triggers set), AudioSource (knows whether it plays and what it played), and blank art assets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        float Scale { get { return orthographicSize / (Screen.height / 2f); } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Scale, c.y + (p.y - Screen.height / 2f) * Scale, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / Scale + Screen.width / 2f, (p.y - c.y) / Scale + Screen.height / 2f, p.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public Vector3 point { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual bool Contains(Vector3 p) { return false; }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override bool Contains(Vector3 p)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) / 2, d = p - transform.position;
            return Mathf.Abs(d.x) <= s.x && Mathf.Abs(d.y) <= s.y && Mathf.Abs(d.z) <= s.z;
        }
    }
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override bool Contains(Vector3 p) { return Vector3.Distance(p, transform.position) <= radius; }
    }
    public class MeshCollider : Collider { }

    public class Collider2D : Behaviour
    {
        internal virtual bool OverlapPoint(Vector2 p) { return false; }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override bool OverlapPoint(Vector2 p)
        {
            Vector3 s = transform.lossyScale, c = transform.position;
            return Mathf.Abs(p.x - c.x) <= size.x * Mathf.Abs(s.x) / 2 && Mathf.Abs(p.y - c.y) <= size.y * Mathf.Abs(s.y) / 2;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider along the ray, sampled in small steps.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            List<Collider> colliders = Engine.All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            for (float d = 0; d < 1000f; d += 0.05f)
            {
                Vector3 p = ray.origin + ray.direction * d;
                foreach (Collider c in colliders)
                    if (c.Contains(p)) { hit = new RaycastHit { collider = c, point = p }; return true; }
            }
            hit = default(RaycastHit);
            return false;
        }
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return Engine.All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>())
                .Where(c => c.enabled && c.OverlapPoint(point)).ToArray();
        }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        /// <summary>Every trigger set, in order.</summary>
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>Every clip played, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() { isPlaying = true; played.Add(clip); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { played.Add(c); }
    }

    public class Sprite : Object { }
    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
    }
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material[] materials { get { return new[] { material }; } }
    }
    public class ParticleSystem : Component
    {
        public float duration = 1f;
    }
}
