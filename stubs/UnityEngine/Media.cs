// Stand-in for Unity's rendering, audio and IMGUI types as src calls them: plain data holders (nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Color backgroundColor { get; set; }
        public float orthographicSize { get; set; } = 1f;
        public bool orthographic { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        /// <summary>
        /// Returns whichever Camera FindObjectOfType yields, with no check of the MainCamera tag
        /// that Unity's Camera.main requires.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
        /// <summary>
        /// Does nothing here, whereas Unity renders the camera's view when this is called.
        /// </summary>
        public void Render() { }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Never returns null: an unknown shader name still gives a new Shader, whereas Unity's
        /// Shader.Find returns null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds bounds { get; set; }
        public Material material { get; set; }
        /// <summary>
        /// Both properties read and write one Material here, whereas in Unity reading material
        /// gives the renderer its own copy of the shared one.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
    }
    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> positions = new List<Vector3>();
        public int positionCount { get => positions.Count; set => SetVertexCount(value); }
        public void SetVertexCount(int count)
        {
            while (positions.Count < count) positions.Add(Vector3.zero);
            if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
        public bool useWorldSpace { get; set; } = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    /// Audio samples (silence unless set).
    public class AudioClip : Object
    {
        float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        public bool GetData(float[] buffer, int offsetSamples)
        {
            if (data == null || data.Length == 0) return false;
            for (int i = 0; i < buffer.Length; i++) buffer[i] = data[(offsetSamples * channels + i) % data.Length];
            return true;
        }
        public bool SetData(float[] buffer, int offsetSamples)
        {
            for (int i = 0; i < buffer.Length && data.Length > 0; i++) data[(offsetSamples * channels + i) % data.Length] = buffer[i];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even after a non-looping clip has ended, whereas Unity
        /// clears it when playback finishes.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) { }
    }

    /// One device; records silence into the clip, its position advancing with real time.
    public static class Microphone
    {
        static readonly Dictionary<string, (AudioClip clip, Stopwatch clock, bool loop)> recordings = new Dictionary<string, (AudioClip, Stopwatch, bool)>();
        public static string[] devices => new[] { "Android audio input" };
        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = 8000; maxFreq = 48000; }
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            recordings[deviceName ?? ""] = (clip, Stopwatch.StartNew(), loop);
            return clip;
        }
        public static void End(string deviceName) => recordings.Remove(deviceName ?? "");
        public static bool IsRecording(string deviceName) => recordings.TryGetValue(deviceName ?? "", out var r) && (r.loop || r.clock.Elapsed.TotalSeconds < r.clip.length);
        public static int GetPosition(string deviceName)
        {
            if (!recordings.TryGetValue(deviceName ?? "", out var r) || r.clip.samples == 0) return 0;
            long pos = (long)(r.clock.Elapsed.TotalSeconds * r.clip.frequency);
            return r.loop ? (int)(pos % r.clip.samples) : (int)Math.Min(pos, r.clip.samples);
        }
    }

    /// Immediate-mode GUI: nothing is drawn, buttons are never pressed.
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static void Label(Rect position, string text) { }
        public static bool Button(Rect position, string text) => false;
        public static void Box(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static void Label(string text, params GUILayoutOption[] options) { }
    }
    public sealed class GUILayoutOption { }
}
