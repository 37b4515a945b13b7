// Plain stand-in for the Unity engine (not the engine): the player loop a host runs, Time, Debug,
// PlayerPrefs kept in memory, Resources registered by the host and SceneManager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's part, outside the engine's API: runs the loop and starts each scene afresh.</summary>
	public static class Engine
	{
		internal static double now;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Runs the loop for the given seconds, one frame each Time.fixedDeltaTime.</summary>
		public static void Run(float seconds)
		{
			for (int frames = (int)Math.Round(seconds / Time.fixedDeltaTime); frames > 0; frames--)
			{
				now += Time.fixedDeltaTime;
				ForEachLive(b => !b.started, b => { b.started = true; Send(b, "Start"); });
				// Exactly one FixedUpdate and one Update run per pass here, each
				// Time.fixedDeltaTime long, whereas Unity can run zero or several FixedUpdate
				// calls per rendered frame.
				ForEachLive(b => b.started, b => Send(b, "FixedUpdate"));
				Physics.Simulate();
				ForEachLive(b => b.started, b => Send(b, "Update"));
				while (TakeDue(invokes, i => i.due, out var invoke))
				{
					if (invoke.target) Send(invoke.target, invoke.method);
				}
				while (TakeDue(destroys, d => d.due, out var destroy))
				{
					DestroyNow(destroy.obj);
				}
			}
		}

		/// <summary>Ends the scene's objects and forgets the registered resources and scene builders.</summary>
		public static void Reset()
		{
			EndScene();
			invokes.Clear();
			Resources.assets.Clear();
			SceneManagement.SceneManager.builders.Clear();
		}

		/// <summary>Takes out the earliest entry whose time has come.</summary>
		static bool TakeDue<T>(List<T> list, Func<T, double> due, out T next)
		{
			List<T> ready = list.Where(i => due(i) <= now + 1e-4).OrderBy(due).Take(1).ToList();
			next = ready.FirstOrDefault();
			return ready.Count > 0 && list.Remove(next);
		}

		static void ForEachLive(Func<Behaviour, bool> when, Action<Behaviour> act)
		{
			foreach (MonoBehaviour b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
				if (b.live && when(b)) act(b);
		}

		internal static void EndScene()
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
			destroys.Clear();
		}

		internal static void Refresh(GameObject root)
		{
			foreach (GameObject g in root.Hierarchy().ToList())
				foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) b.Refresh();
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject root)
			{
				root.transform.parent?.children.Remove(root.transform);
				foreach (GameObject g in root.Hierarchy().ToList())
				{
					foreach (Component c in g.components.ToList()) End(c);
					g.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (obj is Component c && !(c is Transform))
			{
				End(c);
				c.gameObject.components.Remove(c);
			}
			else if (!(obj is Component)) obj.destroyed = true;
		}

		static void End(Component c)
		{
			if (c is Behaviour b)
			{
				if (b.live)
				{
					b.live = false;
					Send(b, "OnDisable");
				}
				if (b.awoken) Send(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		/// <summary>Calls a script's message by name, private ones too; an exception is logged, as the engine does.</summary>
		internal static void Send(Component target, string name, object arg = null)
		{
			if (!(target is MonoBehaviour) || target.destroyed) return;
			Type type = target.GetType();
			if (!messages.TryGetValue((type, name), out MethodInfo method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				messages[(type, name)] = method;
			}
			if (method == null) return;
			try
			{
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { arg }, null);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}
	}

	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Always fixedDeltaTime in this stub; Unity's deltaTime is the measured time of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return fixedDeltaTime; } }
		public static float time { get { return (float)Engine.now; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>Saved preferences, kept in memory.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	/// <summary>Holds what a host registers under a path, as the engine's Resources folder holds prefabs.</summary>
	public static class Resources
	{
		internal static readonly SortedDictionary<string, Object> assets = new SortedDictionary<string, Object>(StringComparer.Ordinal);

		/// <summary>For the host: the object's hierarchy leaves the scene and is loaded from path.</summary>
		public static void Register(string path, Object asset)
		{
			foreach (GameObject g in Root(asset).Hierarchy())
			{
				g.inScene = false;
				Engine.objects.Remove(g);
			}
			assets[path] = asset;
		}

		public static Object Load(string path, Type type)
		{
			return assets.TryGetValue(path, out Object asset) ? Pick(asset, type) : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return assets.Where(a => a.Key.StartsWith(path + "/") && a.Key.IndexOf('/', path.Length + 1) < 0)
				.Select(a => Pick(a.Value, typeof(T))).OfType<T>().Where(a => a).ToArray();
		}

		static GameObject Root(Object asset) { return asset as GameObject ?? ((Component)asset).gameObject; }
		static Object Pick(Object asset, Type type) { return type.IsInstanceOfType(Root(asset)) ? Root(asset) : Root(asset).GetComponent(type); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static string activeScene = "";
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

		/// <summary>For the host: what LoadScene builds for the scene's name.</summary>
		public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

		public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

		public static void LoadScene(string sceneName)
		{
			// The old scene ends and the new one is built within this call, whereas Unity finishes
			// loading on the next frame.
			Engine.EndScene();
			activeScene = sceneName;
			// An unregistered name leaves no scene and raises no error here, whereas Unity logs an
			// error and keeps the current scene.
			if (builders.TryGetValue(sceneName, out Action build)) build();
		}
	}
}
