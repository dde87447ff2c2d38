// Stand-in for the Unity engine: the host-facing side (frame loop, scenes, input state, object registry) that the example and tests drive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		// Fixed frame step, also Time.deltaTime.
		public static float deltaTime = 1f / 30f;
		public static bool quitRequested;
		// What GUI.Label drew this frame.
		public static List<string> guiLabels = new List<string>();
		public static Vector3 mousePosition;

		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static double time;
		internal static int frameCount;
		internal static bool compact;

		static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<Type, MessageSet> messageSets = new Dictionary<Type, MessageSet>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodsByName = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<Type, Type[]> requiredComponents = new Dictionary<Type, Type[]>();
		static string pendingScene;
		static bool inFrame, buildingScene, dirty;
		static Behaviour[] buffer = new Behaviour[256];

		internal sealed class MessageSet
		{
			/// <summary>
			/// Only these messages are looked up and dispatched, so LateUpdate, FixedUpdate and the
			/// other Unity messages a script may define are never called here.
			/// </summary>
			public MethodInfo Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy, OnApplicationQuit;
		}

		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public MethodInfo method;
			public double time;
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Time advance, Awake/OnEnable, Start, Update, Invokes and coroutines, physics, OnGUI, end-of-frame destroys, input cleared.
		public static void Frame()
		{
			LoadPendingScene();
			inFrame = true;
			try
			{
				time += deltaTime;
				frameCount++;
				ActivatePending();
				int n = Snapshot();
				for (int i = 0; i < n; i++)
				{
					Behaviour b = buffer[i];
					if (b.live && !b.started && !b.destroyed)
					{
						b.started = true;
						// A Start that returns IEnumerator is only called, which creates the
						// iterator without running its body, while Unity runs such a Start as a
						// coroutine.
						Call(b, b.messages.Start, null);
					}
				}
				n = Snapshot();
				for (int i = 0; i < n; i++)
				{
					Behaviour b = buffer[i];
					if (b.live && b.started && !b.destroyed && b.messages.Update is object)
						Call(b, b.messages.Update, null);
				}
				RunInvokes();
				RunCoroutines();
				try
				{
					// Physics advances once per frame by the frame step, after Update and
					// coroutines, while Unity steps physics at its fixed timestep before Update.
					Physics.Simulate(deltaTime);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				guiLabels.Clear();
				n = Snapshot();
				// OnGUI runs once per frame here, while Unity calls it several times a frame, once
				// for each GUI event such as layout and repaint.
				for (int i = 0; i < n; i++)
				{
					Behaviour b = buffer[i];
					if (b.live && !b.destroyed && b.messages.OnGUI is object)
						Call(b, b.messages.OnGUI, null);
				}
				for (int i = 0; i < destroyQueue.Count; i++)
					if (!destroyQueue[i].destroyed)
						destroyQueue[i].DestroyNow();
				destroyQueue.Clear();
			}
			finally
			{
				inFrame = false;
			}
			LoadPendingScene();
			PlayerPrefs.Flush();
			keysDown.Clear();
			keysUp.Clear();
			buttonsDown.Clear();
			buttonsUp.Clear();
			foreach (KeyCode key in pressedKeys)
			{
				keys.Remove(key);
				keysUp.Add(key);
			}
			pressedKeys.Clear();
			Compact();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			for (int i = 0; i < frames; i++)
				Frame();
		}

		// Destroys every object and clears input, time and timers; registered scenes stay.
		public static void Reset()
		{
			inFrame = buildingScene = false;
			foreach (Transform root in roots.ToArray())
				root.owner.DestroyNow();
			all.Clear();
			roots.Clear();
			behaviours.Clear();
			cameras.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingScene = null;
			dirty = compact = quitRequested = false;
			time = 0;
			frameCount = 0;
			guiLabels.Clear();
			keys.Clear();
			keysDown.Clear();
			keysUp.Clear();
			pressedKeys.Clear();
			buttons.Clear();
			buttonsDown.Clear();
			buttonsUp.Clear();
			axes.Clear();
			mousePosition = default(Vector3);
			Cursor.lockState = CursorLockMode.None;
			PlayerPrefs.Flush();
			PlayerPrefs.Unload();
		}

		// OnApplicationQuit to every behaviour on an active object, as Unity does before it quits.
		public static void Quit()
		{
			if (quitRequested)
				return;
			quitRequested = true;
			foreach (Behaviour b in behaviours.ToArray())
				if (!b.destroyed && b.owner.activeInHierarchy)
					Call(b, b.messages.OnApplicationQuit, null);
			PlayerPrefs.Flush();
		}

		// Down this frame, released at its end.
		public static void PressKey(KeyCode key)
		{
			keys.Add(key);
			keysDown.Add(key);
			pressedKeys.Add(key);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && keys.Add(key))
				keysDown.Add(key);
			else if (!down && keys.Remove(key))
				keysUp.Add(key);
		}

		// A virtual button ("Destroy", "Jump", ...): down this frame on the false->true edge.
		public static void SetButton(string name, bool down)
		{
			if (down && buttons.Add(name))
				buttonsDown.Add(name);
			else if (!down && buttons.Remove(name))
				buttonsUp.Add(name);
		}

		public static void SetAxis(string name, float value) { axes[name] = value; }

		public static IEnumerable<GameObject> Roots() { return roots.Select(t => t.owner).ToList(); }

		public static IEnumerable<GameObject> AllObjects() { return all.Where(g => !g.destroyed).ToList(); }

		internal static void RequestScene(string name)
		{
			if (scenes.ContainsKey(name))
				pendingScene = name;
			else
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
		}

		// A scene asked for loads at the next frame boundary, as in Unity: the old objects go, then the builder runs.
		static void LoadPendingScene()
		{
			if (pendingScene is null)
				return;
			string name = pendingScene;
			pendingScene = null;
			foreach (Transform root in roots.ToArray())
				root.owner.DestroyNow();
			destroyQueue.Clear();
			buildingScene = true;
			try
			{
				scenes[name]();
			}
			finally
			{
				buildingScene = false;
			}
			dirty = true;
		}

		static int Snapshot()
		{
			if (buffer.Length < behaviours.Count)
				buffer = new Behaviour[behaviours.Count * 2];
			behaviours.CopyTo(buffer);
			return behaviours.Count;
		}

		static void ActivatePending()
		{
			for (int pass = 0; dirty && pass < 8; pass++)
			{
				dirty = false;
				int n = Snapshot();
				for (int i = 0; i < n; i++)
					Refresh(buffer[i]);
			}
		}

		// Awake once, then OnEnable or OnDisable to match enabled and active state.
		static void Refresh(Behaviour b)
		{
			if (b.destroyed)
				return;
			if (!b.owner.activeInHierarchy)
			{
				Deactivate(b);
				return;
			}
			if (!b.awakened)
			{
				b.awakened = true;
				Call(b, b.messages.Awake, null);
				if (b.destroyed || !b.owner.activeInHierarchy)
					return;
			}
			if (b.enabledField && !b.live)
			{
				b.live = true;
				Call(b, b.messages.OnEnable, null);
			}
			else if (!b.enabledField)
				Deactivate(b);
		}

		// While game code runs in a frame, activation is immediate as in Unity; otherwise (the host building a
		// scene and wiring fields) it waits for the start of the next frame.
		internal static void Activated(Behaviour b)
		{
			if (b is null)
				return;
			if (inFrame && !buildingScene)
				Refresh(b);
			else
				dirty = true;
		}

		internal static void Activated(GameObject go)
		{
			if (inFrame && !buildingScene)
				ActivateTree(go);
			else
				dirty = true;
		}

		static void ActivateTree(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b)
					Refresh(b);
			foreach (Transform child in go.transform.children.ToArray())
				ActivateTree(child.owner);
		}

		internal static void Deactivate(Behaviour b)
		{
			if (b is object && b.live)
			{
				b.live = false;
				Call(b, b.messages.OnDisable, null);
			}
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				Deactivate(c as Behaviour);
			foreach (Transform child in go.transform.children.ToArray())
				Deactivated(child.owner);
		}

		static void RunInvokes()
		{
			List<Invocation> due = null;
			for (int i = 0; i < invokes.Count; i++)
			{
				Invocation v = invokes[i];
				if (v.owner.destroyed || v.time <= time + 1e-6)
				{
					invokes.RemoveAt(i--);
					if (!v.owner.destroyed)
						(due ?? (due = new List<Invocation>())).Add(v);
				}
			}
			if (due is object)
				foreach (Invocation v in due)
					if (!v.owner.destroyed)
						Call(v.owner, v.method, null);
		}

		// Routines of destroyed or deactivated objects end; the others resume when their wait is over.
		static void RunCoroutines()
		{
			for (int i = 0; i < coroutines.Count; i++)
			{
				Coroutine c = coroutines[i];
				if (c.done || c.lastFrame == frameCount)
					continue;
				if (c.owner.destroyed || !c.owner.owner.activeInHierarchy)
					c.done = true;
				else if ((c.waitFor is null || c.waitFor.done) && c.wakeTime <= time + 1e-6)
					c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Compact()
		{
			if (!compact)
				return;
			compact = false;
			all.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			cameras.RemoveAll(c => c.destroyed);
		}

		internal static void RegisterComponent(Component c)
		{
			if (c is Behaviour b)
			{
				b.messages = Messages(b.GetType());
				behaviours.Add(b);
			}
			if (c is Camera camera)
				cameras.Add(camera);
		}

		// An exception in game code is logged and the loop goes on, as in Unity.
		internal static void Call(object target, MethodInfo method, object[] args)
		{
			if (method is null)
				return;
			try
			{
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void SendTo(MonoBehaviour b, string name, object value, bool hasValue)
		{
			foreach (MethodInfo m in MethodsNamed(b.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					Call(b, m, null);
					return;
				}
				if (hasValue && ps.Length == 1 && (value is null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					Call(b, m, new object[] { value });
					return;
				}
			}
		}

		internal static MessageSet Messages(Type type)
		{
			MessageSet set;
			if (!messageSets.TryGetValue(type, out set))
			{
				set = new MessageSet
				{
					Awake = FindMethod(type, "Awake", 0),
					OnEnable = FindMethod(type, "OnEnable", 0),
					Start = FindMethod(type, "Start", 0),
					Update = FindMethod(type, "Update", 0),
					OnGUI = FindMethod(type, "OnGUI", 0),
					OnDisable = FindMethod(type, "OnDisable", 0),
					OnDestroy = FindMethod(type, "OnDestroy", 0),
					OnApplicationQuit = FindMethod(type, "OnApplicationQuit", 0)
				};
				messageSets[type] = set;
			}
			return set;
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			foreach (MethodInfo m in MethodsNamed(type, name))
				if (m.GetParameters().Length == parameterCount)
					return m;
			return null;
		}

		// Instance methods of that name, public or not, the most derived first.
		static MethodInfo[] MethodsNamed(Type type, string name)
		{
			MethodInfo[] methods;
			if (!methodsByName.TryGetValue((type, name), out methods))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition)
							list.Add(m);
				methods = list.ToArray();
				methodsByName[(type, name)] = methods;
			}
			return methods;
		}

		internal static Type[] RequiredComponents(Type type)
		{
			Type[] types;
			if (!requiredComponents.TryGetValue(type, out types))
			{
				List<Type> list = new List<Type>();
				// Only the first type of each RequireComponent is added, while Unity also adds the
				// second and third types the attribute can name.
				foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
					if (r.m_Type0 is object)
						list.Add(r.m_Type0);
				types = list.ToArray();
				requiredComponents[type] = types;
			}
			return types;
		}
	}
}
