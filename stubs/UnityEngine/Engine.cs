// Stand-in for the Unity engine API that the game's scripts call (written from those calls; not Unity's code).
// The frame loop: EngineHost (the one class outside Unity's API), script calls, coroutines, Invoke, Destroy, scenes, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine, Async }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Wait wait;
		internal double until;
		internal long yieldFrame, yieldSeq;
		internal object waitOn;
		internal void Stop() { done = true; owner.coroutines.Remove(this); }
	}

	public static class EngineHost
	{
		public static float FrameTime = 1f / 30f;
		public static int ErrorCount;
		public static string LastError;
		public static event Action Tick;
		public static string CurrentScene { get; private set; }

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string name, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		static readonly List<(Object obj, double due)> delayedDestroys = new List<(Object, double)>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static string pendingLoad;
		static AsyncOperation pendingOp;
		internal static long frame, seq;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void LoadScene(string name)
		{
			Action build;
			if (name == null || !scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it.");
				return;
			}
			Unload(objects.Where(o => !o.destroyed && !o.IsPrefab && !o.transform.root.gameObject.kept).ToList());
			CurrentScene = name;
			build();
		}

		public static void Frame()
		{
			frame++;
			Time.Advance(FrameTime);
			Input.BeginFrame();
			StartPending();
			// Frame calls no FixedUpdate, and coroutines waiting on WaitForFixedUpdate resume
			// exactly once per frame, here before Update. Unity runs FixedUpdate at fixed time
			// steps, zero or several per frame, and resumes such coroutines after each step.
			StepCoroutines(Coroutine.Wait.Fixed);
			RunAll("Update");
			StepCoroutines(Coroutine.Wait.Frame);
			RunTimers();
			Raise(Tick, "EngineHost.Tick");
			RunAll("LateUpdate");
			Physics.Step();
			StepCoroutines(Coroutine.Wait.EndOfFrame);
			for (int round = 0; round < 20 && pendingDestroys.Count > 0; round++)
			{
				var batch = pendingDestroys.ToList();
				pendingDestroys.Clear();
				foreach (var o in batch) DestroyNow(o);
			}
			if (pendingLoad != null && (pendingOp == null || pendingOp.allowSceneActivation))
			{
				string name = pendingLoad; var op = pendingOp;
				pendingLoad = null; pendingOp = null;
				LoadScene(name);
				if (op != null) op.isDone = true;
			}
			Input.EndFrame();
		}

		// Start for every script that became active since, in load order, as Unity does before a frame's input and Update.
		public static void StartPending()
		{
			for (int round = 0; round < 20; round++)
			{
				var fresh = LiveBehaviours().Where(mb => mb.onEnabled && !mb.started).ToList();
				if (fresh.Count == 0) break;
				foreach (var mb in fresh)
					if (mb.onEnabled && !mb.started && !mb.destroyed && mb.go.Live) { mb.started = true; Call(mb, "Start"); }
			}
		}

		public static void Run(float seconds)
		{
			for (double t = 0; t + 1e-6 < seconds; t += FrameTime) Frame();
		}

		public static GameObject CreatePrefab(string name) { var go = new GameObject(name); go.isPrefabRoot = true; return go; }

		public static void Broadcast(string method, object arg)
		{
			foreach (var mb in LiveBehaviours()) if (!mb.destroyed) Call(mb, method, arg, true);
		}

		public static List<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed && !o.IsPrefab).ToList(); }

		public static void Reset()
		{
			Unload(objects.ToList());
			objects.Clear(); coroutines.Clear(); invokes.Clear(); delayedDestroys.Clear(); pendingDestroys.Clear();
			pendingLoad = null; pendingOp = null; CurrentScene = null; frame = 0;
			Physics.Clear(); Time.Reset(); Input.Reset();
			Tick = null; ErrorCount = 0; LastError = null;
			PlayerPrefs.FilePath = null; PlayerPrefs.DeleteAll();
		}

		// ---- objects and script calls ----

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static List<GameObject> LiveObjects() { return objects.Where(o => o.Live).ToList(); }
		static IEnumerable<MonoBehaviour> Behaviours(GameObject go) { return go.components.OfType<MonoBehaviour>().ToList(); }
		internal static List<MonoBehaviour> LiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToList()) if (go.Live) list.AddRange(go.components.OfType<MonoBehaviour>());
			return list;
		}
		static void RunAll(string method)
		{
			foreach (var mb in LiveBehaviours())
				if (mb.started && mb.onEnabled && !mb.destroyed && mb.go.Live) Call(mb, method);
		}

		internal static void Refresh(GameObject go)
		{
			if (go == null) return;
			foreach (var c in go.components.ToList()) RefreshComponent(c);
			foreach (Transform child in go.transform) Refresh(child.gameObject);
		}

		internal static void RefreshComponent(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed) return;
			if (mb.go.Live && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			bool on = mb.go.Live && mb.enabled && !mb.destroyed;
			if (on && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
			else if (!on && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
			if (!mb.go.Live) foreach (var co in mb.coroutines.ToList()) co.Stop();
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, bool preferArg)
		{
			MethodInfo found;
			if (methodCache.TryGetValue((type, name, preferArg), out found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToList();
				found = ms.FirstOrDefault(m => m.GetParameters().Length == (preferArg ? 1 : 0)) ?? ms.FirstOrDefault();
			}
			methodCache[(type, name, preferArg)] = found;
			return found;
		}

		internal static bool Call(MonoBehaviour mb, string name) { return Call(mb, name, null, false); }

		// Calls the most-derived method of that name (0 or 1 parameter); exceptions are logged and counted.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, hasArg && arg != null);
			var ps = m?.GetParameters();
			if (m == null || (!hasArg && ps.Length == 1)) return false;
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try
			{
				var result = m.Invoke(mb, args) as IEnumerator;
				if (result != null && !mb.destroyed) StartRoutine(mb, result, name);
			}
			catch (Exception e) { LogException(e, mb.GetType().Name + "." + name); }
			return true;
		}

		// Calls each handler in turn; one that throws is logged and the others still run.
		internal static void Raise(Action handlers, string where)
		{
			if (handlers == null) return;
			foreach (Action a in handlers.GetInvocationList())
				try { a(); } catch (Exception e) { LogException(e, where); }
		}

		internal static void LogException(Exception e, string where)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			ErrorCount++;
			LastError = where + ": " + e.GetType().Name + ": " + e.Message;
			string at = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
			Console.Error.WriteLine("error: " + LastError + (at != null ? " (" + at + ")" : ""));
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (mb.destroyed || !mb.go.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			mb.coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					LogException(e, c.owner.GetType().Name + "." + (c.methodName ?? RoutineName(c.routine)));
					c.Stop();
					return;
				}
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				c.yieldFrame = frame;
				c.yieldSeq = ++seq;
				c.waitOn = y;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) { c.wait = Coroutine.Wait.Seconds; c.until = Time.timeD + w.seconds; }
				else if (y is WaitForEndOfFrame) c.wait = Coroutine.Wait.EndOfFrame;
				else if (y is WaitForFixedUpdate) c.wait = Coroutine.Wait.Fixed;
				else if (y is Coroutine co) { if (co.done) continue; c.wait = Coroutine.Wait.Routine; }
				else if (y is AsyncOperation || y is WWW) c.wait = Coroutine.Wait.Async;
				else c.wait = Coroutine.Wait.Frame;
				return;
			}
		}

		// A finished coroutine resumes the ones that yielded it at once, as Unity chains them.
		static void Finish(Coroutine c)
		{
			c.Stop();
			foreach (var w in coroutines.ToList())
				if (!w.done && w.wait == Coroutine.Wait.Routine && w.waitOn == c) Step(w);
		}

		static string RoutineName(IEnumerator routine)
		{
			string n = routine.GetType().Name; // compiler-made iterator type: "<Method>d__N"
			int end = n.IndexOf('>');
			return n.StartsWith("<") && end > 1 ? n.Substring(1, end - 1) : n;
		}

		static bool Ready(Coroutine c, Coroutine.Wait phase, long limit)
		{
			if (phase == Coroutine.Wait.EndOfFrame) return c.wait == Coroutine.Wait.EndOfFrame && c.yieldSeq <= limit;
			if (c.yieldFrame >= frame) return false;
			if (phase == Coroutine.Wait.Fixed) return c.wait == Coroutine.Wait.Fixed;
			switch (c.wait)
			{
				case Coroutine.Wait.Frame: return true;
				case Coroutine.Wait.Seconds: return Time.timeD + 1e-6 >= c.until;
				case Coroutine.Wait.Routine: return ((Coroutine)c.waitOn).done;
				case Coroutine.Wait.Async: return c.waitOn is WWW www ? www.isDone : ((AsyncOperation)c.waitOn).isDone;
				default: return false;
			}
		}

		static void StepCoroutines(Coroutine.Wait phase)
		{
			long limit = seq;
			foreach (var c in coroutines.ToList()) if (!c.done && Ready(c, phase, limit)) Step(c);
			coroutines.RemoveAll(c => c.done);
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay) { invokes.Add((mb, name, Time.timeD + delay)); }

		static void RunTimers()
		{
			foreach (var i in invokes.ToList())
			{
				if (Time.timeD + 1e-6 < i.due || !invokes.Remove(i)) continue;
				if (i.mb != null && !Call(i.mb, i.name))
					Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
			}
			foreach (var d in delayedDestroys.ToList())
				if (Time.timeD + 1e-6 >= d.due) { delayedDestroys.Remove(d); pendingDestroys.Add(d.obj); }
		}

		// ---- destroy and scenes ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (delay > 0f) delayedDestroys.Add((obj, Time.timeD + delay));
			else if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject root)
			{
				var all = new List<GameObject>();
				Collect(root, all);
				foreach (var go in all)
					foreach (var mb in Behaviours(go))
						if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
				foreach (var go in all)
					foreach (var mb in Behaviours(go))
					{
						foreach (var co in mb.coroutines.ToList()) co.Stop();
						if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
					}
				root.transform.Unlink();
				foreach (var go in all) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
				objects.RemoveAll(g => g.destroyed);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
					foreach (var co in mb.coroutines.ToList()) co.Stop();
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		// OnDisable for every script of these objects first (all still findable), then each is destroyed.
		static void Unload(List<GameObject> doomed)
		{
			foreach (var go in doomed)
				foreach (var mb in Behaviours(go))
					if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
			foreach (var go in doomed) if (go.transform.parent == null) DestroyNow(go);
			foreach (var go in doomed) DestroyNow(go);
		}

		internal static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.transform) Collect(t.gameObject, into);
		}

		internal static void RequestLoad(string name, AsyncOperation op) { pendingLoad = name; pendingOp = op; }
	}

	// Object.Instantiate: copies a GameObject hierarchy into the scene, with Unity's serialization rules for fields.
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null) return (T)original.ShallowCopy();

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var sources = new List<GameObject>();
			EngineHost.Collect(srcRoot, sources);
			foreach (var src in sources)
			{
				var g = new GameObject(src == srcRoot ? src.name + "(Clone)" : src.name);
				g.tag = src.tag;
				g.active = src.activeSelf;
				map[src] = g;
				map[src.transform] = g.transform;
				if (src != srcRoot) g.transform.Link((Transform)map[src.transform.parent]);
				g.transform.localPosition = src.transform.localPosition;
				g.transform.localEulerAngles = src.transform.localEulerAngles;
				g.transform.localScale = src.transform.localScale;
			}
			var root = (GameObject)map[srcRoot];
			root.transform.position = position ?? srcRoot.transform.position;
			root.transform.eulerAngles = rotation.HasValue ? rotation.Value.eulerAngles : srcRoot.transform.eulerAngles;

			var pairs = new List<(Component, Component)>();
			foreach (var src in sources)
				foreach (var c in src.components.ToList())
				{
					if (c is Transform || c.destroyed) continue;
					var copy = ((GameObject)map[src]).AddComponentQuiet(c.GetType());
					map[c] = copy;
					pairs.Add((c, copy));
				}
			foreach (var (c, copy) in pairs) CopyFields(c, copy, map, 0);
			EngineHost.Refresh(root);
			return original is GameObject ? (T)(object)root : (T)map[original];
		}

		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, Map(f.GetValue(src), map, depth));
		}

		static object Map(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
			if (v is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Map(a.GetValue(i), map, depth), i);
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) list.Add(Map(e, map, depth));
				return list;
			}
			if (IsPlainSerializable(t))
			{
				if (depth >= 7) return null;
				object copy;
				try { copy = Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			// Any other reference type, such as a Dictionary in a public field, is handed over as
			// the same instance, so original and clone share it. Unity does not serialize such a
			// field and leaves the clone's value as its constructor set it.
			return v;
		}

		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
				&& !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);
		}
	}
}
