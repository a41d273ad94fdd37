// Stand-in for the Unity engine: the world, the frame loop, time, coroutines and scenes, run by a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Host-facing (not Unity API): what the engine itself does around the game's scripts.</summary>
	public static class EngineHost
	{
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static string s_PendingScene;
		/// <summary>Exceptions thrown by scripts, logged and swallowed as Unity does.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Raised by Reset, for stand-ins that keep static state.</summary>
		public static event Action Resetting;

		/// <summary>An empty world with its own persistent data folder, time 0, a fixed Random seed.</summary>
		public static void Reset(string persistentDataPath)
		{
			World.DestroyRoots(true);
			World.objects.Clear();
			World.behaviours.Clear();
			World.coroutines.Clear();
			World.pendingDestroys.Clear();
			Errors.Clear();
			s_PendingScene = null;
			SceneManagement.SceneManager.s_Active = "";
			Time.Reset();
			Random.InitState(0);
			Application.persistentDataPath = persistentDataPath;
			Application.HostReset();
			Screen.HostReset();
			Input.HostReset();
			AndroidJavaObject.HostReset();
			Resetting?.Invoke();
		}

		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		/// <summary>A GameObject kept as an asset, like a prefab: outside the world until instantiated.</summary>
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_Asset = true;
			World.objects.Remove(go);
			return go;
		}

		/// <summary>Activates a loaded scene's roots together, as Unity wakes a scene: each script finds every object of the scene.</summary>
		public static void Activate(IEnumerable<GameObject> roots)
		{
			GameObject[] all = roots.ToArray();
			foreach (GameObject go in all) go.m_ActiveSelf = true;
			foreach (GameObject go in all) World.Refresh(go);
		}

		/// <summary>Frames for that long, none after the one in which the game quits.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0f; t < seconds - 1e-4f; t += deltaTime)
			{
				Frame(deltaTime);
				if (Application.quitRequested) return;
			}
		}

		/// <summary>One frame: scene load, Start, Update, coroutines, LateUpdate, end of frame.</summary>
		public static void Frame(float deltaTime = 1f / 60f)
		{
			if (s_PendingScene != null) LoadPendingScene();
			Time.Advance(deltaTime);
			World.RunStarts();
			// This stub sends only Update and LateUpdate each frame, so FixedUpdate is never
			// called, unlike Unity, which calls it on a fixed time step.
			World.CallAll("Update");
			World.RunCoroutines(false);
			World.CallAll("LateUpdate");
			World.RunCoroutines(true);
			// In this stub, Destroy takes effect only after the end-of-frame coroutines have run,
			// so a WaitForEndOfFrame routine can still see the object. Unity instead finishes
			// pending destroys after the Update loop and before rendering.
			World.ProcessDestroys();
			Input.EndFrame();
		}

		static void LoadPendingScene()
		{
			string name = s_PendingScene;
			s_PendingScene = null;
			World.DestroyRoots(false);
			SceneManagement.SceneManager.s_Active = name;
			Action build;
			if (s_Scenes.TryGetValue(name, out build)) build();
			else Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered.");
		}
	}

	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (s_Methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return s_Methods[key] = m;
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Fail(e.InnerException); }
		}

		internal static void Fail(Exception e)
		{
			EngineHost.Errors.Add(e);
			Debug.LogError(e.ToString());
		}

		static void Message(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m != null) Call(mb, m, null);
		}

		/// <summary>Brings the behaviours of a component or a game object's hierarchy in step with its active state.</summary>
		internal static void Refresh(Object target)
		{
			GameObject go = target as GameObject;
			if (go != null)
			{
				foreach (Component c in go.m_Components.ToArray()) Refresh(c);
				foreach (Transform child in go.transform.m_Children.ToArray()) Refresh(child.gameObject);
				return;
			}
			MonoBehaviour mb = target as MonoBehaviour;
			if (mb == null || mb.m_Destroyed) return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Message(mb, "Awake");
				if (mb.m_Destroyed) return;
			}
			bool enabled = active && mb.enabled;
			if (enabled && !mb.m_EnabledState)
			{
				mb.m_EnabledState = true;
				Message(mb, "OnEnable");
			}
			else if (!enabled && mb.m_EnabledState)
			{
				mb.m_EnabledState = false;
				Message(mb, "OnDisable");
			}
			if (!active) StopCoroutines(mb);
		}

		internal static void StopCoroutines(MonoBehaviour mb) { foreach (Coroutine co in coroutines) if (co.m_Owner == mb) co.m_Done = true; }

		internal static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				MonoBehaviour[] due = behaviours.Where(b => !b.m_Started && b.m_EnabledState && !b.m_Destroyed).ToArray();
				if (due.Length == 0) return;
				foreach (MonoBehaviour mb in due)
				{
					if (mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed) continue;
					mb.m_Started = true;
					Message(mb, "Start");
				}
			}
		}

		internal static void CallAll(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed) Message(mb, name);
		}

		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.m_Done && co.Ready(endOfFrame)) co.Step();
			coroutines.RemoveAll(co => co.m_Done);
		}

		internal static void ProcessDestroys()
		{
			KeyValuePair<Object, float>[] due = pendingDestroys.Where(p => p.Value <= Time.time).ToArray();
			foreach (KeyValuePair<Object, float> p in due)
			{
				pendingDestroys.Remove(p);
				if (p.Key) p.Key.DestroyNow();
			}
		}

		// The root objects with their hierarchies, all of them or those not kept through scene loads.
		internal static void DestroyRoots(bool all)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.m_Parent == null && (all || !go.m_DontDestroy) && !go.m_Destroyed) DestroyGameObject(go);
		}

		internal static void DestroyGameObject(GameObject go)
		{
			go.m_ActiveSelf = false;
			Refresh(go);
			DestroyHierarchy(go);
			if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
		}

		static void DestroyHierarchy(GameObject go)
		{
			foreach (Transform child in go.transform.m_Children.ToArray()) DestroyHierarchy(child.gameObject);
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.m_Awoken) Message(mb, "OnDestroy");
				Forget(c);
			}
			go.m_Destroyed = true;
			objects.Remove(go);
		}

		internal static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_EnabledState) { mb.m_EnabledState = false; Message(mb, "OnDisable"); }
				if (mb.m_Awoken) Message(mb, "OnDestroy");
			}
			Forget(c);
			c.gameObject.m_Components.Remove(c);
		}

		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopCoroutines(mb); }
		}

		/// <summary>Instantiate: copies the hierarchy and what Unity serializes, pointing inner references at the copies.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyObjects(original, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			copy.transform.localPosition = original.transform.position;
			copy.transform.localRotation = original.transform.rotation;
			Refresh(copy);
			return copy;
		}

		static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.m_ActiveSelf = false;
			copy.tag = original.tag;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				InitSerialized(cc);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in original.transform.m_Children)
			{
				GameObject cg = CopyObjects(child.gameObject, map);
				cg.transform.m_Parent = copy.transform;
				copy.transform.m_Children.Add(cg.transform);
			}
			copy.m_ActiveSelf = original.m_ActiveSelf;
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		/// <summary>As Unity's serializer does, a new component's serialized strings, lists, arrays and curves are not null.</summary>
		internal static void InitSerialized(Component c)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f) || f.GetValue(c) != null) continue;
					// In this stub, a null field of a [Serializable] class type stays null, unlike
					// Unity's serializer, which fills it with a new instance.
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft == typeof(AnimationCurve)) f.SetValue(c, new AnimationCurve());
				}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) return false;
			Type t = f.FieldType;
			return !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (value is Array array)
			{
				Array a = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(array.GetValue(i), map), i);
				return a;
			}
			if (value is IList list && t.IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object item in list) l.Add(CopyValue(item, map));
				return l;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") return value;
			// In this stub, a field holding an object of a class without [Serializable] keeps the
			// same instance in the copy, so the original and the clone share it. Unity does not
			// serialize such a field, so Instantiate does not carry it over.
			if (!t.IsSerializable && !t.IsValueType) return value;
			object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (Serialized(f)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
			return copy;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; frameCount = 0; timeScale = 1f; }
		internal static void Advance(float dt)
		{
			// This stub does not cap the frame time, unlike Unity, which limits deltaTime to
			// Time.maximumDeltaTime.
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			frameCount++;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly string m_MethodName;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		int m_Frame;
		float m_Until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (m_Wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= m_Frame) return false;
			if (m_Wait is WaitForSeconds) return Time.time >= m_Until;
			if (m_Wait is Coroutine co) return co.m_Done;
			if (m_Wait is CustomYieldInstruction cy) return !cy.keepWaiting;
			return true;
		}

		/// <summary>Runs the routine to its next yield; a yielded IEnumerator runs nested at once.</summary>
		internal void Step()
		{
			while (!m_Done && m_Stack.Count > 0)
			{
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { World.Fail(e); m_Done = true; return; }
				if (!moved) { m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
				m_Wait = y;
				m_Frame = Time.frameCount;
				if (y is WaitForSeconds w) m_Until = Time.time + w.m_Seconds;
				return;
			}
			m_Done = true;
		}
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
		internal static string s_Active = "";
		public static void LoadScene(string sceneName) { EngineHost.s_PendingScene = sceneName; }
		public static Scene GetActiveScene() { return new Scene { name = s_Active }; }
	}
}
