// Plain stand-in for the Unity engine (not the engine): Object, GameObject, Component, Behaviour and
// MonoBehaviour, with the engine's lifecycle messages sent by name, as the scripts in src/ expect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		[NonSerialized] internal readonly int id = ++lastId;
		[NonSerialized] internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return id; }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		/// <summary>Takes effect at the end of the frame, or after the given seconds.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) Engine.destroys.Add((obj, Engine.now + t));
		}

		/// <summary>Clones the whole GameObject hierarchy and returns the clone's counterpart of original.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
			List<GameObject> sources = root.Hierarchy().ToList();
			var map = new Dictionary<Object, Object>();
			foreach (GameObject source in sources)
			{
				map[source] = new GameObject();
				foreach (Component c in source.components) map[c] = (Object)Activator.CreateInstance(c.GetType(), true);
			}
			foreach (KeyValuePair<Object, Object> pair in map) CopyFields(pair.Key, pair.Value, map);
			GameObject clone = (GameObject)map[root];
			clone.name = root.name + "(Clone)";
			clone.transform.parentTransform = null;
			Engine.objects.AddRange(sources.Select(source => (GameObject)map[source]));
			Engine.Refresh(clone);
			return (T)map[original];
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null; t = t.BaseType)
			{
				// Non-public fields are copied here too, unless they are marked NonSerialized.
				// Unity's Instantiate carries over only serialized fields, so in Unity a private
				// field without SerializeField is not copied into the clone.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					object value = f.GetValue(from);
					if (value is Object o) f.SetValue(to, map.TryGetValue(o, out Object m) ? m : o);
					else if (value is Array a)
					{
						Array copy = (Array)a.Clone();
						for (int i = 0; i < copy.Length; i++) if (copy.GetValue(i) is Object e && map.ContainsKey(e)) copy.SetValue(map[e], i);
						f.SetValue(to, copy);
					}
					else if (value is IList list && value.GetType().IsGenericType)
					{
						IList copy = (IList)Activator.CreateInstance(value.GetType());
						foreach (object e in list) copy.Add(e is Object eo && map.ContainsKey(eo) ? map[eo] : e);
						f.SetValue(to, copy);
					}
					else if (value == null || value is string || value.GetType().IsValueType) f.SetValue(to, value);
				}
			}
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool inScene = true;
		bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name = "New Game Object", params Type[] types)
		{
			this.name = name;
			Type transformType = types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			transform = (Transform)Attach(transformType);
			Engine.objects.Add(this);
			foreach (Type t in types) if (t != transformType) AddComponent(t);
		}

		/// <summary>For Instantiate: a blank object that its original's fields fill.</summary>
		internal GameObject()
		{
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (Transform child in transform.children.ToList())
				foreach (GameObject g in child.gameObject.Hierarchy()) yield return g;
		}

		Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach(type);
			if (c is Behaviour b) b.Refresh();
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => (Object)(object)c); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>()
		{
			return Hierarchy().Where(g => g == this || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => (Object)(object)c).ToArray();
		}

		/// <summary>Calls the named method, private ones too, on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToList()) Engine.Send(c, methodName, value);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public bool CompareTag(string t) { return gameObject.CompareTag(t); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		[NonSerialized] internal bool awoken, started, live;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; Refresh(); }
		}

		/// <summary>Sends Awake, OnEnable and OnDisable as the object's activity and enabled state ask.</summary>
		internal void Refresh()
		{
			if (destroyed || !gameObject.inScene) return;
			if (!awoken && gameObject.activeInHierarchy)
			{
				awoken = true;
				Engine.Send(this, "Awake");
			}
			bool shouldLive = awoken && !destroyed && isEnabled && gameObject.activeInHierarchy;
			if (shouldLive == live) return;
			live = shouldLive;
			Engine.Send(this, live ? "OnEnable" : "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add((this, methodName, Engine.now + time));
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
