// Stand-in for the Unity engine's camera, renderers, particles, animator and audio. Nothing is drawn
// or heard: each keeps the state that the game sets, so the host can print what the player would
// see and hear. The camera's projection is the real perspective one.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera") ?? Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); }
        }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float HalfHeight(float distance) { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance; }

        /// <summary>Screen pixels (origin bottom left) and z, the distance in front of the camera, to world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * h * aspect, (p.y / Screen.height * 2f - 1f) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>World to viewport: x and y from 0 to 1 across the view, z the distance in front.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / (h * aspect) + 1f) / 2f, (local.y / h + 1f) / 2f, local.z);
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] points = new Vector3[0];
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 0.1f, endWidth = 0.1f;
        public bool useWorldSpace = true;

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value); }
        }
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }

        /// <summary>A point in world space: in the object's space unless useWorldSpace.</summary>
        Vector3 Point(int i) { return useWorldSpace ? points[i] : transform.TransformPoint(points[i]); }

        public override Bounds bounds
        {
            get
            {
                if (points.Length == 0) return base.bounds;
                Vector3 min = Point(0), max = min;
                for (int i = 0; i < points.Length; i++)
                {
                    Vector3 p = Point(i);
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        public float time = 1f;
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] bool emitting;
        [SerializeField] bool emissionEnabled = true;
        public int particleCount;

        public bool isPlaying { get { return emitting; } }
        public void Play() { emitting = true; }
        public void Stop() { emitting = false; }
        public void Emit(int count) { particleCount += count; }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>Writes through to its particle system, as Unity's module structs do.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }
    }

    public class Animator : Behaviour
    {
        public string currentState = "";
        public void Play(string stateName) { currentState = stateName; }
    }

    /// <summary>A clip of silence of the given length; AudioClip.Create is how the host makes one.</summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Plays its clip for the clip's length in real (unscaled) time, or until stopped when looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        public bool playOnAwake = true;
        float startedAt = -1f, pausedAt;
        AudioClip pausedClip;

        public bool isPlaying
        {
            get { return startedAt >= 0f && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); }
        }
        /// <summary>Goes on from where Pause left the same clip; else from its start.</summary>
        public void Play()
        {
            float from = pausedClip != null && pausedClip == clip ? pausedAt : 0f;
            startedAt = clip != null ? Time.unscaledTime - from : -1f;
            pausedClip = null;
        }
        public void Stop() { startedAt = -1f; pausedClip = null; }
        public void Pause()
        {
            if (isPlaying) { pausedClip = clip; pausedAt = Time.unscaledTime - startedAt; }
            startedAt = -1f;
        }
    }
}
