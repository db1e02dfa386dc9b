// Stand-in for the Unity engine's camera, renderers, particles, audio and saved preferences
// (Camera, SpriteRenderer, Sprite, MeshRenderer, Material, TrailRenderer, TextMesh, ParticleSystem,
// AudioSource, AudioClip, PlayerPrefs). Nothing is drawn or heard: each keeps the state the game
// sets, for a run or a test to read.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        const float Width = 720f, Height = 1280f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main =>
            Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Width / Height;
            return new Vector3(Width / 2f + d.x / halfWidth * Width / 2f, Height / 2f + d.y / halfHeight * Height / 2f, d.z);
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Component
    {
        Material own;

        /// <summary>This renderer's own copy of its material.</summary>
        public Material material
        {
            get => own ??= new Material();
            set => own = value == null ? null : new Material { name = value.name, color = value.color };
        }

        internal override void OnCloned() => material = own;
    }

    public class TrailRenderer : Component
    {
        public void Clear() { }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    /// <summary>Plays when its object becomes active; alive until its duration has passed unless it loops.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        bool playing;
        float startedAt;

        public bool isPlaying => playing;

        internal override void OnActivated() => Play();

        public void Play(bool withChildren = true)
        {
            playing = true;
            startedAt = Time.time;
            if (withChildren) foreach (var c in Children()) c.Play(false);
        }

        public void Stop(bool withChildren = true)
        {
            playing = false;
            if (withChildren) foreach (var c in Children()) c.Stop(false);
        }

        public void Clear(bool withChildren = true) { }

        public bool IsAlive(bool withChildren = true) =>
            (playing && (loop || Time.time - startedAt < duration)) || (withChildren && Children().Any(c => c.IsAlive(false)));

        IEnumerable<ParticleSystem> Children() => GetComponentsInChildren<ParticleSystem>().Where(c => c != this);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        bool playing;

        /// <summary>Every clip this source played, in order, for a run or a test to read.</summary>
        public List<AudioClip> played = new List<AudioClip>();

        public bool isPlaying => playing;

        public void Play()
        {
            if (!enabled || clip == null) return;
            playing = true;
            played.Add(clip);
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip oneShot)
        {
            if (enabled) played.Add(oneShot);
        }

        internal override void OnCloned() => played = new List<AudioClip>();

        internal override void OnActivated()
        {
            if (playOnAwake) Play();
        }
    }

    /// <summary>Kept in a plain text file of key=value lines, so the values survive a restart.</summary>
    public static class PlayerPrefs
    {
        static string path = "playerprefs.txt";
        static Dictionary<string, int> values;

        /// <summary>The file the preferences live in (stand-in only; tests use one of their own).</summary>
        public static string FilePath
        {
            get => path;
            set
            {
                path = value;
                values = null;
            }
        }

        /// <summary>A fresh start reads the file again.</summary>
        internal static void Reload() => values = null;

        static Dictionary<string, int> Values =>
            values ??= File.Exists(path)
                ? File.ReadAllLines(path).Select(l => l.Split('=')).Where(p => p.Length == 2)
                    .ToDictionary(p => p[0], p => int.Parse(p[1]))
                : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
    }
}
