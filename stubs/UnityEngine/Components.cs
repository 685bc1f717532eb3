// Stand-ins for Unity's built-in components and services (camera, sound, animation, colliders,
// renderers, text, particles, GUI, PlayerPrefs, Resources, Debug): each keeps what it is given so
// a host can read it, and draws, plays and simulates nothing (shared/ENGINE.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public static class Time
    {
        /// <summary>
        /// Time.deltaTime is fixed at one sixtieth of a second in this stub, unlike Unity, where it
        /// is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float unscaledDeltaTime => deltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 here, unlike Unity, which reports the real
        /// window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    /// <summary>Kept in the file that the UNITY_PLAYERPREFS variable names (playerprefs.txt by default).</summary>
    public static class PlayerPrefs
    {
        private static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt";

        private static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) =>
            Read().TryGetValue(key, out var value) && int.TryParse(value, out var number) ? number : defaultValue;

        public static void SetInt(string key, int value)
        {
            var values = Read();
            values[key] = value.ToString();
            // SetInt writes the whole file at once in this stub, while Unity keeps changes in
            // memory until PlayerPrefs.Save or quitting.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>Finds assets as files under the Resources folder beside the program (or UNITY_RESOURCES).</summary>
    public static class Resources
    {
        private static string Root => Environment.GetEnvironmentVariable("UNITY_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            var directory = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            if (!Directory.Exists(directory) || !Directory.EnumerateFiles(directory).Any(f => Path.GetFileNameWithoutExtension(f) == name)) return null;
            // Any type other than AudioClip gives null here even when the file exists, unlike
            // Unity, which loads the asset as the asked type.
            if (typeof(T) != typeof(AudioClip)) return null;
            return (T)(Object)new AudioClip { name = name };
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            Debug.Log($"[sound] {name} plays {clip?.name}");
        }

        public void Stop()
        {
            if (isPlaying) Debug.Log($"[sound] {name} stops {clip?.name}");
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// The camera is always taken as orthographic and unrotated here, while Unity also handles
        /// perspective cameras and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var aspect = (float)Screen.width / Screen.height;
            var center = transform.position;
            return new Vector3(
                center.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                center.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
                center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var aspect = (float)Screen.width / Screen.height;
            var center = transform.position;
            return new Vector3(
                ((position.x - center.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
                ((position.y - center.y) / orthographicSize + 1f) / 2f * Screen.height,
                position.z - center.z);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateTag;

        public bool IsTag(string tag) => stateTag == tag;
    }

    /// <summary>Keeps its parameters; the host says which tagged state it is in (Host.SetAnimatorState).</summary>
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal string stateTag = "";

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        /// <summary>
        /// A trigger is stored as true and never cleared in this stub, unlike Unity, where a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        /// <summary>
        /// Play only records a parameter named after the state and does not change stateTag, unlike
        /// Unity, which moves the Animator into that state.
        /// </summary>
        public void Play(string stateName) => parameters["state:" + stateName] = true;

        /// <summary>
        /// layerIndex is ignored, so every layer reports the same tag, unlike Unity, where each
        /// layer has its own state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { stateTag = stateTag };
    }

    public class AnimationClip : Object { }

    /// <summary>The legacy Animation: plays a clip by name until it is stopped.</summary>
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public string playing { get; private set; }

        public bool Play(string animation)
        {
            playing = animation;
            isPlaying = true;
            return true;
        }

        public void Stop() => isPlaying = false;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public struct Bounds
    {
        public Vector3 center, extents;
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; set; }
    }

    public class Texture2D : Object { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; }
        public bool flipX { get; set; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] _positions = new Vector3[2];

        /// <summary>
        /// Only two positions exist in this stub, with no positionCount, unlike Unity's
        /// LineRenderer, where positionCount sets how many there are.
        /// </summary>
        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class ParticleSystem : Component
    {
        public int emitted { get; private set; }

        public void Emit(int count) => emitted += count;
    }

    /// <summary>Immediate-mode GUI: labels drawn this frame are kept; a Button answers true once to the host's click inside it.</summary>
    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        internal static Vector2? click;

        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        internal static void BeginFrame() => labels.Clear();

        internal static void EndFrame() => click = null;

        public static bool Button(Rect position, string text)
        {
            if (click == null || !position.Contains(click.Value)) return false;
            click = null;
            return true;
        }

        public static void Label(Rect position, string text) => labels.Add(text);

        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);

        public static void DrawTexture(Rect position, Texture2D image) { }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
