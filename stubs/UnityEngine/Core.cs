// Stand-in for the Unity engine API that the game's scripts call (written from those calls; not Unity's code).
// Scene objects: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objName = "";
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }
		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public static T Instantiate<T>(T original) where T : Object { return Cloner.Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Cloner.Clone(original, position, rotation);
		}
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
			EngineHost.ScheduleDestroy(obj, t);
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.kept = true;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null, bn = b is null;
			if (an && bn) return true;
			if (bn) return a.destroyed;
			if (an) return b.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefabRoot, kept;
		internal bool active = true;
		Transform tr;

		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			EngineHost.Register(this);
		}

		public string tag = "Untagged";
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		internal bool IsPrefab { get { return tr.root.gameObject.isPrefabRoot; } }
		internal bool Live { get { return !destroyed && activeInHierarchy && !IsPrefab; } }

		public void SetActive(bool value)
		{
			if (active == value || destroyed) return;
			active = value;
			EngineHost.Refresh(this);
		}

		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = AddComponentQuiet(type);
			EngineHost.RefreshComponent(c);
			return c;
		}
		internal Component AddComponentQuiet(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy && !destroyed)
				foreach (var c in components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && EngineHost.Call(mb, methodName, value, true)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Compares the plain name only. Unity's GameObject.Find also accepts a hierarchy path such
		/// as "Parent/Child", which here finds nothing unless an object is literally named so.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (var go in EngineHost.LiveObjects()) if (go.name == name) return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag below. Unity instead throws a UnityException for an undefined
		/// tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in EngineHost.LiveObjects()) if (go.tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (var go in EngineHost.LiveObjects()) if (go.tag == tag) list.Add(go);
			return list.ToArray();
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Collider collider { get { return go.collider; } }
		public AudioSource audio { get { return go.audio; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; if (go != null && !destroyed) EngineHost.RefreshComponent(this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator routine = null;
			try { routine = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator; }
			catch (Exception e) { EngineHost.LogException(e, GetType().Name + "." + methodName); }
			return routine == null ? null : EngineHost.StartRoutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentT;
		readonly List<Transform> children = new List<Transform>();
		Vector3 localPos, localEuler, scale = Vector3.one;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			for (var t = p; t != null; t = t.parentT)
				if (t == this) { Debug.LogError("Can't parent " + name + " under its own child."); return; }
			Vector3 world = position;
			Link(p);
			if (worldPositionStays) position = world;
			EngineHost.Refresh(go);
		}
		internal void Link(Transform p)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}
		internal void Unlink() { if (parentT != null) parentT.children.Remove(this); parentT = null; }

		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public Transform FindChild(string n)
		{
			foreach (var c in children) if (c.name == n) return c;
			return null;
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		/// <summary>
		/// World position is the sum of the local positions up the chain. Unlike Unity, parent
		/// rotation and scale are not applied, so a child of a rotated or scaled parent sits
		/// somewhere else than it would in Unity.
		/// </summary>
		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.position + localPos; }
			set { localPos = parentT == null ? value : value - parentT.position; }
		}
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = scale;
				for (var t = parentT; t != null; t = t.parentT) s = new Vector3(s.x * t.scale.x, s.y * t.scale.y, s.z * t.scale.z);
				return s;
			}
		}
		public Vector3 localEulerAngles { get { return localEuler; } set { localEuler = value; } }
		/// <summary>
		/// Euler angles are added per axis down the chain, where Unity composes the rotations as
		/// quaternions. Results match only when parent and child rotate about one shared axis.
		/// </summary>
		public Vector3 eulerAngles
		{
			get { return parentT == null ? localEuler : parentT.eulerAngles + localEuler; }
			set { localEuler = parentT == null ? value : value - parentT.eulerAngles; }
		}
		public Quaternion localRotation { get { return Quaternion.Euler(localEuler); } set { localEuler = value.eulerAngles; } }
		public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }
		/// <summary>
		/// Moves along world axes, whereas Unity's Translate defaults to Space.Self and moves along
		/// the object's own rotated axes.
		/// </summary>
		public void Translate(Vector3 v) { position = position + v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
	}
}
