// Stand-in for the Unity engine's values, assets and small services; the real engine can't run here.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3 (); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
	}

	/// <summary>Plain stand-in: holds the Euler angles it was made from.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion (); } }
		public static Quaternion Euler (float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3 (x, y, z) }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color (1, 1, 1, 1); } }
		public static Color red { get { return new Color (1, 0, 0, 1); } }
		public static Color clear { get { return new Color (0, 0, 0, 0); } }
		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		public override string ToString () { return string.Format ("RGBA({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe (float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve (params Keyframe[] keys) { this.keys = keys; }

		/// <summary>Linear between the keys, held flat outside them.</summary>
		public float Evaluate (float time)
		{
			// Unlike Unity, which curves along each key's tangents and returns 0 when there are no
			// keys, this throws on an empty keys array.
			if (time <= keys [0].time) return keys [0].value;
			for (int i = 1; i < keys.Length; i++) {
				if (time <= keys [i].time) {
					Keyframe a = keys [i - 1], b = keys [i];
					return Mathf.Lerp (a.value, b.value, (time - a.time) / (b.time - a.time));
				}
			}
			return keys [keys.Length - 1].value;
		}
	}

	public static class Mathf
	{
		public static int Max (int a, int b) { return Math.Max (a, b); }
		public static int Min (int a, int b) { return Math.Min (a, b); }
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static int RoundToInt (float f) { return (int)Math.Round (f); }
		public static float Clamp01 (float f) { return Math.Clamp (f, 0f, 1f); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogError (object message) { Console.WriteLine ("Error: " + message); }
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D (int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Loads from the game's Resources folder, copied beside the program.</summary>
	public static class Resources
	{
		public static T Load<T> (string path) where T : Object
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName (path);
			// Only a Sprite from a .png file and a TextAsset from a .json or .txt file are found;
			// other types and other text extensions such as .bytes, which Unity loads, give null
			// here.
			if (typeof (T) == typeof (Sprite) && File.Exists (file + ".png")) {
				byte[] png = File.ReadAllBytes (file + ".png");
				var texture = new Texture2D (BinaryPrimitives.ReadInt32BigEndian (png.AsSpan (16)), BinaryPrimitives.ReadInt32BigEndian (png.AsSpan (20))) { name = name };
				return Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (.5f, .5f)) as T;
			}
			string text = new[] { ".json", ".txt" }.Select (e => file + e).FirstOrDefault (File.Exists);
			if (typeof (T) == typeof (TextAsset) && text != null) return new TextAsset { text = File.ReadAllText (text), name = name } as T;
			return null;
		}

		/// <summary>Nothing is cached here, so there is nothing to release.</summary>
		public static void UnloadAsset (Object asset) { }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>Fills the object's public fields named in the JSON.</summary>
		public static void FromJsonOverwrite (string json, object target)
		{
			using (JsonDocument doc = JsonDocument.Parse (json)) {
				foreach (JsonProperty p in doc.RootElement.EnumerateObject ()) {
					// Public fields only: a private field marked SerializeField stays untouched
					// here, where Unity fills it.
					var f = target.GetType ().GetField (p.Name);
					if (f != null) f.SetValue (target, p.Value.Deserialize (f.FieldType, options));
				}
			}
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>The state last asked for.</summary>
		public string state;
		public void Play (string stateName, int layer, float normalizedTime) { state = stateName; }
	}

	public class AnimationClip : Object { }

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header) { }
	}

	public class HideInInspectorAttribute : Attribute { }
}

namespace UnityEngine.Analytics
{
	/// <summary>Stand-in for the analytics service: prints each event it gets.</summary>
	public static class Analytics
	{
		public static void CustomEvent (string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine ("Analytics: " + customEventName + " " + string.Join (", ", eventData.Select (p => p.Key + "=" + p.Value)));
		}
	}
}
