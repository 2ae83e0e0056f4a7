// Stand-in for the Unity engine's built-in components (UnityEngine): display, animation and sound
// that keep what they are given, and 2D physics without simulation (forces change the velocity,
// overlap tests compare boxes).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Behaviour { }
    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// A trigger stays in the set until ResetTrigger removes it, unlike Unity, where a
        /// transition that uses the trigger clears it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool mute;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            if (!mute && enabled) Console.WriteLine("sound: " + gameObject.name + ": " + (clip?.name ?? "none"));
        }

        /// <summary>
        /// The delay is ignored and the clip starts at once, unlike Unity, which waits the given
        /// number of seconds.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void Stop() => isPlaying = false;
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public RigidbodyType2D bodyType;

        /// <summary>A force applied for one physics step of 0.02 s.</summary>
        public void AddForce(Vector2 force)
        {
            velocity = new Vector2(velocity.x + force.x * Time.frameLength / mass, velocity.y + force.y * Time.frameLength / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual Vector2 Size => new Vector2(1f, 1f);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Size => new Vector2(2 * radius, 2 * radius);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The first enabled collider on an active object in a layer of the mask whose box meets
        /// the box around the capsule turned by its angle.
        /// </summary>
        public static Collider2D OverlapCapsule(Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle, int layerMask)
        {
            double rad = angle * Math.PI / 180;
            float cos = (float)Math.Abs(Math.Cos(rad)), sin = (float)Math.Abs(Math.Sin(rad));
            float halfW = (size.x * cos + size.y * sin) / 2, halfH = (size.x * sin + size.y * cos) / 2;
            return Engine.objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>())
                .FirstOrDefault(c =>
                {
                    if (!c.enabled) return false;
                    Vector3 p = c.transform.position;
                    Vector2 s = c.Size;
                    // Box against box, with the direction ignored, unlike Unity, which tests the
                    // capsule's rounded ends.
                    return Math.Abs(p.x - point.x) <= halfW + s.x / 2 && Math.Abs(p.y - point.y) <= halfH + s.y / 2;
                });
        }
    }
}
