// Stand-in for the Unity components the scripts use: Camera, renderers and Material, 2D colliders and
// Rigidbody2D, ParticleSystem, legacy Animation, AudioSource and the assets AudioClip, Sprite,
// Texture2D and TextAsset. Only the members the scripts call, doing their work on the stand-in's frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first active, enabled camera of the scene.</summary>
        public static Camera main => Runtime.Live<Camera>().Find(c => c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = 2 * orthographicSize / Runtime.ScreenHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Runtime.ScreenWidth / 2) * unitsPerPixel, c.y + (p.y - Runtime.ScreenHeight / 2) * unitsPerPixel, c.z + p.z);
        }
    }

    public sealed class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled = true;
        public int sortingOrder;
        /// <summary>The renderer's own material instance.</summary>
        public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[0];
        public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, value); }
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1;
        public bool simulated = true;
        public Vector2 velocity;
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal Vector2 center => transform.TransformPoint(offset);
        internal abstract bool OverlapPoint(Vector2 p);
        internal abstract Vector2 Extents { get; }

        internal bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D a && other is CircleCollider2D b)
                return Vector2.Distance(a.center, b.center) <= a.Radius + b.Radius;
            if (other is CircleCollider2D) return other.Overlaps(this);
            Vector2 d = center - other.center, e = Extents;
            if (this is CircleCollider2D circle)
            {
                Vector2 o = other.Extents;
                float dx = Math.Max(Math.Abs(d.x) - o.x, 0), dy = Math.Max(Math.Abs(d.y) - o.y, 0);
                return dx * dx + dy * dy <= circle.Radius * circle.Radius;
            }
            Vector2 f = other.Extents;
            return Math.Abs(d.x) <= e.x + f.x && Math.Abs(d.y) <= e.y + f.y;
        }
    }

    /// <summary>An axis-aligned box of size scaled by the object's scale.</summary>
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Extents { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
        internal override bool OverlapPoint(Vector2 p)
        {
            Vector2 d = p - center, e = Extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 Extents => new Vector2(Radius, Radius);
        internal override bool OverlapPoint(Vector2 p) => Vector2.Distance(p, center) <= Radius;
    }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    /// <summary>Play emits main.maxParticles still particles at the system's position; each lives five
    /// seconds, and one that enters an enabled collider is removed with OnParticleCollision to that object.</summary>
    public sealed class ParticleSystem : Component
    {
        const float Lifetime = 5;
        int _maxParticles = 1000;
        ParticleSystemSimulationSpace _space;
        Transform _customSpace;
        List<Vector3> _positions = new List<Vector3>(), _previous = new List<Vector3>();
        List<float> _ages = new List<float>();

        public struct Particle
        {
            public Vector3 position;
        }

        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public int maxParticles { get => _ps._maxParticles; set => _ps._maxParticles = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => _ps._space; set => _ps._space = value; }
            public Transform customSimulationSpace { get => _ps._customSpace; set => _ps._customSpace = value; }
        }

        public MainModule main => new MainModule(this);
        public float startRotation { get; set; }
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;

        internal void ResetParticles()
        {
            _positions = new List<Vector3>();
            _previous = new List<Vector3>();
            _ages = new List<float>();
            isPlaying = false;
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                if (ps.isPlaying) continue;
                ps.isPlaying = true;
                Vector3 at = ps.ToSpace(ps.transform.position);
                for (int i = 0; i < ps._maxParticles; i++) { ps._positions.Add(at); ps._previous.Add(at); ps._ages.Add(0); }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) ps.ResetParticles();
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, _positions.Count);
            for (int i = 0; i < n; i++) particles[i].position = _positions[i];
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            for (int i = 0; i < size && i < _positions.Count; i++) _positions[i] = particles[i].position;
            if (size < _positions.Count) Remove(size, _positions.Count - size);
        }

        void Remove(int index, int count)
        {
            _positions.RemoveRange(index, count);
            _previous.RemoveRange(index, count);
            _ages.RemoveRange(index, count);
        }

        Vector3 ToSpace(Vector3 world) =>
            _space == ParticleSystemSimulationSpace.World ? world :
            _space == ParticleSystemSimulationSpace.Custom && _customSpace != null ? _customSpace.InverseTransformPoint(world) :
            transform.InverseTransformPoint(world);

        Vector3 ToWorld(Vector3 p) =>
            _space == ParticleSystemSimulationSpace.World ? p :
            _space == ParticleSystemSimulationSpace.Custom && _customSpace != null ? _customSpace.TransformPoint(p) :
            transform.TransformPoint(p);

        internal void Simulate(float dt, List<Collider2D> colliders)
        {
            if (!isPlaying) return;
            for (int i = _positions.Count - 1; i >= 0; i--)
            {
                _ages[i] += dt;
                bool moved = _positions[i] != _previous[i];
                Vector2 now = ToWorld(_positions[i]), before = ToWorld(_previous[i]);
                _previous[i] = _positions[i];
                Collider2D hit = moved ? colliders.Find(c => c.enabled && c.OverlapPoint(now) && !c.OverlapPoint(before)) : null;
                if (hit == null && _ages[i] < Lifetime) continue;
                Remove(i, 1);
                if (hit != null) Runtime.Send(hit.gameObject, "OnParticleCollision", gameObject);
            }
            if (_positions.Count == 0) isPlaying = false;
        }
    }

    public sealed class AnimationClip : Object
    {
        /// <summary>The clip's length in seconds, as the imported clip gives it.</summary>
        public float length { get; set; }
    }

    /// <summary>Legacy animation: named clips; playing one runs for its length.</summary>
    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        string _playing;
        double _endsAt;

        public void AddClip(AnimationClip clip, string newName) => _clips[newName] = clip;
        public AnimationClip GetClip(string name) => _clips.TryGetValue(name, out AnimationClip c) ? c : null;

        public bool Play(string animation)
        {
            AnimationClip clip = GetClip(animation);
            if (clip == null) return false;
            _playing = animation;
            _endsAt = Runtime.Now + clip.length;
            return true;
        }

        public bool isPlaying => _playing != null && Runtime.Now < _endsAt;
        public bool IsPlaying(string name) => isPlaying && _playing == name;
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>Plays a clip for its length (forever when looping); silent here.</summary>
    public sealed class AudioSource : Behaviour
    {
        double _startedAt;
        bool _playing;
        public AudioClip clip;
        public bool loop, mute;

        public bool isPlaying => _playing && clip != null && (loop || Runtime.Now - _startedAt < clip.length);
        public void Play() { _playing = true; _startedAt = Runtime.Now; }
        public void Stop() => _playing = false;
    }

    public sealed class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}
