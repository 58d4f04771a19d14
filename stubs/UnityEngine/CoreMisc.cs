// Stand-in for UnityEngine's attributes, logging, application, resources, gizmos, cameras, renderers,
// meshes, textures, audio and legacy animation. Nothing is drawn or heard: each keeps its state for the
// code and the tests to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	public class MissingComponentException : Exception
	{
		public MissingComponentException(string message) : base(message) { }
	}

	public static class Debug
	{
		public static readonly List<string> errors = new List<string>();
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message)
		{
			errors.Add(message?.ToString());
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Application
	{
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static bool isPlaying => true;
		/// <summary>True once the game has asked to quit.</summary>
		public static bool quitRequested { get; private set; }
		public static void Quit() => quitRequested = true;
		internal static void Reset() => quitRequested = false;
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	/// <summary>Loads assets shipped in a Resources folder beside the program.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path) : null;
			// Only TextAsset loads here, and any other type gives null. A path with folders also
			// gives null, since only files directly in Resources are matched by name, whereas
			// Unity loads any asset type from subfolders.
			if (file == null || typeof(T) != typeof(TextAsset)) return null;
			return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = path };
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public class ScriptableObject : Object { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect = 16f / 9;
		/// <summary>
		/// Returns any Camera found, where Unity returns the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main => FindObjectOfType<Camera>();
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string property, float value) => floats[property] = value;
		public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0;
	}

	public class Sprite : Object { }
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { public Mesh mesh; }
	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
	}
	public class TextMesh : Component { public string text; }

	/// <summary>A blank texture whose pixels encode as a real PNG.</summary>
	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (var y = 0; y < height; y++) { raw.WriteByte(0); raw.Write(new byte[width * 4]); }
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BE(head, 0, (uint)data.Length);
			for (var i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head); s.Write(data);
			var crc = 0xFFFFFFFFu;
			foreach (var b in head.Skip(4).Concat(data))
			{
				crc ^= b;
				for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			var tail = new byte[4];
			BE(tail, 0, ~crc);
			s.Write(tail);
		}
	}

	public class AudioClip : Object { }

	/// <summary>Plays nothing; keeps whether it plays, what it played last and its settings.</summary>
	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }
		public int oneShots { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void UnPause() => isPlaying = true;
		public void PlayOneShot(AudioClip shot) { lastOneShot = shot; oneShots++; }
	}

	public enum WrapMode { Loop = 2 }

	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		/// <summary>
		/// Interpolates linearly between keys, while Unity evaluates Hermite curves from each key's
		/// tangents, so values between keys differ.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			var k = keys.OrderBy(x => x.time).ToArray();
			if (time <= k[0].time) return k[0].value;
			for (var i = 1; i < k.Length; i++)
				if (time <= k[i].time) return Mathf.Lerp(k[i - 1].value, k[i].value, (time - k[i - 1].time) / (k[i].time - k[i - 1].time));
			return k[k.Length - 1].value;
		}
	}
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationState
	{
		public float length = 1, normalizedTime;
		public WrapMode wrapMode;
	}

	/// <summary>Legacy animation: keeps its clips' states.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		/// <summary>
		/// An unknown name creates an empty state here, where Unity returns null.
		/// </summary>
		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
		/// <summary>
		/// Always returns true and starts nothing. Unity returns false when the clip is missing.
		/// </summary>
		public bool Play(string name) => true;
		public void Sample() { }
	}
}
