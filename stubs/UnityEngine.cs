// Stand-in for the game engine (namespace UnityEngine), which is not on these machines: objects and
// components with Awake and Start, a frame clock with coroutines, audio sources that keep their
// position, textures with pixels, Resources read from the folder next to the program, and
// PlayerPrefs kept in memory. EngineHost is the host's part: it steps frames and clears the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class Object
	{
		public string name = string.Empty;
		internal bool destroyed;

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator == ( Object a, Object b )
		{
			bool anull = (object)a == null || a.destroyed, bnull = (object)b == null || b.destroyed;
			return anull || bnull ? anull && bnull : ReferenceEquals(a, b);
		}
		public static bool operator != ( Object a, Object b ) { return !(a == b); }
		public override bool Equals ( object o ) { return base.Equals(o); }
		public override int GetHashCode () { return base.GetHashCode(); }

		public static T FindObjectOfType<T> () where T : Object
		{
			foreach(GameObject go in GameObject.scene)
			{
				T c = go.activeSelf ? go.GetComponent<T>() : null;
				if(c != null) return c;
			}
			return null;
		}

		public static Object Instantiate ( Object original ) { return ((GameObject)original).Clone(); }

		public static void Destroy ( Object obj )
		{
			GameObject go = obj as GameObject;
			if(go != null)
			{
				GameObject.scene.Remove(go);
				foreach(Component c in go.components) c.destroyed = true;
			}
			else if(obj is Component)
				((Component)obj).gameObject.components.Remove((Component)obj);
			obj.destroyed = true;
		}

		// No scene is ever unloaded here.
		public static void DontDestroyOnLoad ( Object obj ) { }
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject ( string name ) { this.name = name; scene.Add(this); }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active; } }
		public void SetActive ( bool value ) { active = value; }

		public T GetComponent<T> () where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// Awake runs at once for an object in the scene; an asset's components are not woken.
		public T AddComponent<T> () where T : Component
		{
			T c = Activator.CreateInstance<T>();
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			if(scene.Contains(this)) c.Call("Awake");
			return c;
		}

		// Copies the components; their references to the original object and its components are
		// pointed at the copies.
		internal GameObject Clone ()
		{
			GameObject copy = new GameObject(name + "(Clone)");
			copy.active = active;
			Dictionary<object, object> map = new Dictionary<object, object>();
			map[this] = copy;
			foreach(Component c in components)
			{
				Component n = c.Copy();
				map[c] = n;
				copy.components.Add(n);
			}
			foreach(Component n in copy.components)
				for(Type t = n.GetType(); t != null; t = t.BaseType)
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(n);
						if(v != null && map.ContainsKey(v)) f.SetValue(n, map[v]);
					}
			foreach(Component n in copy.components.ToArray()) n.Call("Awake");
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool started;

		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T>(); }

		internal Component Copy () { return (Component)MemberwiseClone(); }

		// Calls the script's own method of that name, public or not, as the engine does.
		internal object Call ( string method )
		{
			for(Type t = GetType(); t != typeof(Component); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if(m != null) return m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			return null;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine ( IEnumerator routine ) { EngineHost.Resume(this, routine); }
		public void StartCoroutine ( string methodName ) { StartCoroutine((IEnumerator)Call(methodName)); }
	}

	public class WaitForEndOfFrame { }

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public static class EngineHost
	{
		static List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

		// Runs the coroutine to its next yield; it waits again unless it ended or its owner is gone.
		internal static void Resume ( MonoBehaviour owner, IEnumerator routine )
		{
			routines.RemoveAll(r => r.Value == routine);
			if(owner != null && routine.MoveNext())
				routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
		}

		// One frame of the given length: the clock moves, new components get Start, coroutines
		// waiting for the next frame resume, then those waiting for the end of the frame.
		public static void Step ( float seconds )
		{
			Time.time += seconds;
			var due = routines.Where(r => !(r.Value.Current is WaitForEndOfFrame)).ToArray();
			foreach(GameObject go in GameObject.scene.ToArray())
				foreach(Component c in go.components.ToArray())
					if(!c.started && go.activeSelf && c is Behaviour && ((Behaviour)c).enabled && c != null)
					{
						c.started = true;
						c.Call("Start");
					}
			foreach(var r in due) Resume(r.Key, r.Value);
			foreach(var r in routines.Where(r => r.Value.Current is WaitForEndOfFrame).ToArray()) Resume(r.Key, r.Value);
		}

		// Destroys every object in the scene, as loading an empty scene would.
		public static void Clear ()
		{
			foreach(GameObject go in GameObject.scene.ToArray()) Object.Destroy(go);
			routines.Clear();
		}
	}

	public class AudioListener : Behaviour { }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	// The position runs with Time.time while playing: it wraps when looping and ends at the
	// clip's length when not.
	public class AudioSource : Behaviour
	{
		AudioClip _clip;
		float from, since;
		bool playing;
		public float volume = 1f;
		public bool loop;

		public AudioClip clip
		{
			get { return _clip; }
			set { _clip = value; time = 0f; }
		}

		public float time
		{
			get
			{
				if(!playing || _clip == null) return from;
				float t = from + Time.time - since;
				return loop && _clip.length > 0f ? t % _clip.length : Math.Min(t, _clip.length);
			}
			set { from = value; since = Time.time; }
		}

		public bool isPlaying { get { return playing && _clip != null && (loop || time < _clip.length); } }

		public void Play ()
		{
			if(isPlaying) from = 0f;
			since = Time.time;
			playing = true;
		}

		public void Stop ()
		{
			playing = false;
			from = 0f;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset ( string text ) { this.text = text; }
	}

	public class Sprite : Object { }

	public enum TextureFormat { RGB24 }

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32 ( byte r, byte g, byte b, byte a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect ( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	// A fixed screen; nothing is drawn on it, so it reads back black.
	public static class Screen
	{
		public static int width { get { return 320; } }
		public static int height { get { return 240; } }
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		Color32[] pixels;

		public Texture2D ( int width, int height, TextureFormat format, bool mipmap )
		{
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}

		public void ReadPixels ( Rect source, int destX, int destY )
		{
			for(int y = 0; y < (int)source.height; y++)
				for(int x = 0; x < (int)source.width; x++)
					pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
		}

		public Color32[] GetPixels32 () { return (Color32[])pixels.Clone(); }
		public void SetPixels32 ( Color32[] colors ) { colors.CopyTo(pixels, 0); }
		public void Apply () { }
	}

	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// The host's part registers what the engine's project would hold at that path under
		// Resources/; an object registered here leaves the scene, as a prefab is not in it.
		public static void AddAsset ( string path, Object asset )
		{
			GameObject.scene.Remove(asset as GameObject);
			assets[path] = asset;
		}

		public static Object Load ( string path, Type type )
		{
			Object asset;
			return assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset) ? asset : null;
		}

		// Reads Resources/<path>.txt, .png or .wav next to the program; null when there is none.
		public static T Load<T> ( string path ) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			Object asset = null;
			if(typeof(T) == typeof(TextAsset) && File.Exists(file + ".txt"))
				asset = new TextAsset(File.ReadAllText(file + ".txt"));
			else if(typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
				asset = new Sprite();
			else if(typeof(T) == typeof(AudioClip) && File.Exists(file + ".wav"))
				asset = new AudioClip { length = WavLength(File.ReadAllBytes(file + ".wav")) };
			if(asset != null) asset.name = Path.GetFileName(path);
			return asset as T;
		}

		// Seconds of sound: the data chunk's size over the format chunk's bytes per second.
		static float WavLength ( byte[] b )
		{
			int rate = 0, size = 0;
			for(int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
			{
				string id = Encoding.ASCII.GetString(b, i, 4);
				if(id == "fmt ") rate = BitConverter.ToInt32(b, i + 16);
				if(id == "data") size = BitConverter.ToInt32(b, i + 4);
			}
			return rate == 0 ? 0f : (float)size / rate;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static bool HasKey ( string key ) { return ints.ContainsKey(key); }
		public static int GetInt ( string key ) { int v; return ints.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt ( string key, int value ) { ints[key] = value; }
		public static void DeleteAll () { ints.Clear(); }
	}

	public static class Debug
	{
		public static void Log ( object message ) { Console.WriteLine(message); }
	}
}
