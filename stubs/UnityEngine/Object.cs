// Plain stand-in of the Unity engine: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		/// <summary>
		/// The object is marked destroyed at once, so it compares equal to null right after the
		/// call; Unity defers the destruction to the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj) { if (!Dead(obj)) obj.Kill(); }
		internal virtual void Kill() { destroyed = true; }

		/// <summary>
		/// Marks the root of the object's hierarchy to be kept, where Unity only accepts a root
		/// object or a component on one and warns otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original is Component c)
				return ((GameObject)Clone(c.gameObject, placed, position, rotation)).components[c.gameObject.components.IndexOf(c)];
			if (!(original is GameObject src))
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var fresh = new List<MonoBehaviour>();
			GameObject go = Copy(src, map, fresh);
			foreach (Object o in map.Values)
				if (o is Component nc && !(o is Transform)) Remap(nc, map);
			go.name = src.name + "(Clone)";
			go.transform.localPosition = placed ? position : src.transform.position;
			go.transform.localRotation = placed ? rotation : src.transform.rotation;
			foreach (MonoBehaviour b in fresh)
				if (!Engine.loading && !b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Engine.Awake(b);
			return go;
		}

		static GameObject Copy(GameObject src, Dictionary<Object, Object> map, List<MonoBehaviour> fresh)
		{
			var go = new GameObject(src.name) { tag = src.tag, activeSelfF = src.activeSelfF };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)c.MemberwiseClone();
				n.OnCloned();
				go.components.Add(n);
				map[c] = n;
				if (n is MonoBehaviour b)
				{
					b.awoken = b.started = false;
					Engine.behaviours.Add(b);
					fresh.Add(b);
				}
			}
			foreach (Transform child in src.transform.children)
				if (!child.destroyed) Copy(child.gameObject, map, fresh).transform.Attach(go.transform);
			return go;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object v && map.TryGetValue(v, out Object m))
						f.SetValue(c, m);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfF = true, keep, prefab;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		internal bool InPrefab { get { return transform.root.gameObject.prefab; } }
		public bool activeInHierarchy { get { return activeSelfF && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Setting false only clears the flag, so no OnDisable is sent, which Unity would send to
		/// the object's active scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelfF = value; if (value) Engine.AwakePending(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b)
			{
				Engine.behaviours.Add(b);
				if (!Engine.loading && activeInHierarchy && !InPrefab) Engine.Awake(b);
			}
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public T GetComponentInChildren<T>() where T : Component
		{
			if (!activeInHierarchy) return null;
			T found = GetComponent<T>();
			foreach (Transform child in transform.children)
				if (found == null) found = child.gameObject.GetComponentInChildren<T>();
			return found;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			if (destroyed || !activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) Engine.Call(b, methodName, value);
		}

		internal override void Kill()
		{
			base.Kill();
			foreach (Component c in components) { c.destroyed = true; Component.Destroyed(c); }
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill();
			transform.parentT?.children.Remove(transform);
		}

		public static GameObject Find(string name)
		{
			bool absolute = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			return Engine.Live().FirstOrDefault(g => g.activeInHierarchy && PathIs(g.transform, parts, absolute));
		}

		static bool PathIs(Transform t, string[] parts, bool absolute)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parentT)
				if (t == null || t.name != parts[i]) return false;
			return !absolute || t == null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

		internal virtual void OnCloned() { }
		internal override void Kill() { base.Kill(); Destroyed(this); gameObject?.components.Remove(this); }
		// As the engine, a script that was awoken hears of its end.
		internal static void Destroyed(Component c) { if (c is MonoBehaviour b && b.awoken) Engine.Call(b, "OnDestroy", null); }
	}

	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }

		public Transform parent
		{
			get { return parentT; }
			// Keeps world position and rotation but leaves localScale as it is, whereas Unity also
			// adjusts the scale so that the world scale stays the same.
			set { Vector3 p = position; Quaternion r = rotation; Attach(value); position = p; rotation = r; }
		}
		internal void Attach(Transform p) { parentT?.children.Remove(this); parentT = p; p?.children.Add(this); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? q : parentT.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			Vector3 d = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(d.x / localScale.x, d.y / localScale.y, d.z / localScale.z);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir);
		}
		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain flag here: changing it calls neither OnEnable nor OnDisable, as Unity does.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal int guiDepth;
		public static void print(object message) { Debug.Log(message); }
	}
}
