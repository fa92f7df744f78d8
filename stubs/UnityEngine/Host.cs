// Stand-in for the Unity engine (UnityEngine.dll): the player loop, scenes, messages and object copying; Host is the embedding program's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Host
	{
		internal class Invocation { internal MonoBehaviour owner; internal string method; internal double due; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
		internal static double time, levelTime;
		internal static float timeScale = 1;
		internal static int frame, sceneIndex = -1, pendingScene = -1;
		const int Idle = 14;
		internal static int phase = Idle;
		internal static bool building, loading, quit;
		static string dataPath;

		public static string PersistentDataPath
		{
			get
			{
				if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "GamePersistentData");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}
		public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
		public static bool QuitRequested { get { return quit; } }
		public static int FrameCount { get { return frame; } }

		public static void Reset()
		{
			foreach (GameObject go in objects.Concat(prefabs.Values).ToArray()) Forget(go);
			objects.Clear(); prefabs.Clear(); scenes.Clear(); destroyQueue.Clear(); invokes.Clear(); pendingOps.Clear();
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear();
			Physics.contacts.Clear();
			PlayerPrefs.prefs = null;
			Input.Clear();
			time = levelTime = 0;
			timeScale = 1;
			frame = 0;
			phase = Idle;
			sceneIndex = pendingScene = -1;
			building = loading = quit = false;
			SystemLanguage = SystemLanguage.English;
			Random.rng = new System.Random(12345);
		}

		static void Forget(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform t in go.tr.children) Forget(t.go);
		}

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		public static GameObject MakePrefab(string name)
		{
			GameObject go = new GameObject(name);
			MakeAsset(go);
			prefabs[name] = go;
			return go;
		}

		internal static void MakeAsset(GameObject go)
		{
			go.asset = true;
			objects.Remove(go);
			foreach (Transform t in go.tr.children) MakeAsset(t.go);
		}

		public static void SetKey(KeyCode key, bool held) { Input.Set(Input.Name(key), held); }
		public static void SetKey(string name, bool held) { Input.Set(name, held); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetMouseButton(int button, bool held) { Input.Set("mouse " + button, held); }
		public static void SetTouches(params Touch[] touches) { Input.touchList = touches; }

		public static List<string> ScreenTexts()
		{
			List<string> texts = new List<string>();
			foreach (GameObject go in objects)
				if (go.Live)
					foreach (Component c in go.components)
					{
						if (c is UI.Text && ((UI.Text)c).enabled) texts.Add(((UI.Text)c).text);
						if (c is TextMesh) texts.Add(((TextMesh)c).text);
					}
			return texts;
		}

		// ---- frame loop ----

		public static void Run(float seconds)
		{
			double passed = 0;
			do
			{
				Step();
				passed += timeScale > 0 ? Time.deltaTime : Time.fixedDeltaTime;
			} while (passed < seconds - 1e-4);
		}

		public static void Step()
		{
			frame++;
			time += Time.deltaTime;
			levelTime += Time.deltaTime;
			phase = 1;
			ForEach("Start");
			if (timeScale > 0)
			{
				// FixedUpdate and Physics.Step run exactly once per frame, with Time.deltaTime,
				// whenever timeScale is above 0. Unity runs them zero or more times per frame, on
				// a fixed step of Time.fixedDeltaTime.
				phase = 2; ForEach("FixedUpdate");
				phase = 3; Physics.Step(Time.deltaTime);
				phase = 4; Resume(4);
			}
			phase = 5;
			foreach (Invocation inv in invokes.OrderBy(i => i.due).ToArray())
				if (inv.owner.destroyed) invokes.Remove(inv);
				else if (inv.due <= time + 1e-5)
				{
					invokes.Remove(inv);
					Call(inv.owner, inv.method);
				}
			phase = 6; ForEach("Update");
			phase = 7; Resume(7);
			phase = 8;
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (go.Live && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).en)) c.EngineUpdate();
			phase = 9; ForEach("LateUpdate");
			phase = 10; ForEach("OnGUI");
			phase = 11; Resume(11);
			phase = 12;
			Predicate<KeyValuePair<Object, double>> due = e => e.Value <= time + 1e-5;
			List<KeyValuePair<Object, double>> dead = destroyQueue.FindAll(due);
			destroyQueue.RemoveAll(due);
			foreach (KeyValuePair<Object, double> e in dead) DestroyNow(e.Key);
			phase = 13;
			if (pendingScene >= 0) LoadNow(pendingScene);
			phase = Idle;
		}

		// Start for components not yet started, otherwise the named message for started ones.
		static void ForEach(string message)
		{
			bool start = message == "Start";
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || !go.Live || mb.destroyed || !mb.en || !mb.awoken || mb.started != !start) continue;
					mb.started = true;
					Call(mb, message);
				}
		}

		// ---- activation and destruction ----

		internal static void Wake(Component c)
		{
			c.awoken = true;
			Call(c, "Awake");
			if (c is Behaviour && ((Behaviour)c).en && c.go.Live && !c.destroyed) Call(c, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (go.asset || go.destroyed || go.activeInHierarchy == was) return;
			if (was) Deactivate(go);
			else if (!building) Activate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.Live) return;
				if (c.destroyed) continue;
				if (!c.awoken) Wake(c);
				else if (c is Behaviour && ((Behaviour)c).en) Call(c, "OnEnable");
			}
			foreach (Transform t in go.tr.children.ToArray()) if (go.Live && t.go.Live) Activate(t.go);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c.awoken && !c.destroyed && c is Behaviour && ((Behaviour)c).en) Call(c, "OnDisable");
			foreach (Coroutine co in coroutines.ToArray()) if (co.owner.go == go) Stop(co);
			foreach (Transform t in go.tr.children.ToArray()) if (t.go.active) Deactivate(t.go);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			Component c = o as Component;
			if (go != null)
			{
				if (go.asset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
				if (go.Live) Deactivate(go);
				Kill(go);
				if (go.tr.par != null) go.tr.par.children.Remove(go.tr);
			}
			else if (c != null)
			{
				// Destroying a Transform is ignored without any message, where Unity logs an
				// error.
				if (c is Transform) return;
				if (c.awoken && c is Behaviour && ((Behaviour)c).en && c.go.Live) Call(c, "OnDisable");
				if (c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (c.awoken) Call(c, "OnDestroy");
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
			foreach (Transform t in go.tr.children.ToArray()) Kill(t.go);
		}

		// ---- scenes ----

		internal static AsyncOperation LoadScene(int index)
		{
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			pendingOps.Add(op);
			// A load happens at once only when it is asked for outside a frame and no scene is
			// loaded yet. Unity's LoadScene completes in the next frame. Any other request waits
			// in pendingScene for phase 13 of the current or next Step. A later request then
			// replaces an earlier one, and all their AsyncOperations finish together.
			if (phase == Idle && !loading && sceneIndex < 0) LoadNow(index);
			else pendingScene = index;
			return op;
		}

		static void LoadNow(int index)
		{
			pendingScene = -1;
			loading = true;
			AsyncOperation[] ops = pendingOps.ToArray();
			pendingOps.Clear();
			try
			{
				foreach (GameObject go in objects.ToArray())
					if (go.tr.par == null && !go.keep && !go.destroyed) DestroyNow(go);
				sceneIndex = index;
				levelTime = 0;
				building = true;
				try { scenes[index].Value(); }
				finally { building = false; }
				foreach (GameObject go in objects.ToArray())
					foreach (Component c in go.components.ToArray())
						if (go.Live && !c.awoken && !c.destroyed) Wake(c);
				foreach (AsyncOperation op in ops) op.isDone = true;
				foreach (GameObject go in objects.ToArray())
					foreach (Component c in go.components.ToArray())
						if (go.Live && c is MonoBehaviour && c.awoken && !c.destroyed && ((Behaviour)c).en) Call(c, "OnLevelWasLoaded", index);
			}
			finally { loading = false; }
		}

		// ---- messages ----

		static readonly Dictionary<Tuple<Type, string, bool>, MethodInfo> methods = new Dictionary<Tuple<Type, string, bool>, MethodInfo>();

		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			Tuple<Type, string, bool> key = Tuple.Create(type, name, withArg);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != name || n > 1 || m.IsGenericMethodDefinition) continue;
					if (n == (withArg ? 1 : 0)) { found = m; break; }
					if (found == null) found = m;
				}
			return methods[key] = found;
		}

		// Calls a message on a MonoBehaviour (any access level, with or without its argument); a returned IEnumerator runs as a coroutine.
		internal static bool Call(Component c, string name, object arg = null)
		{
			bool found;
			IEnumerator routine = Invoke(c, name, arg, out found) as IEnumerator;
			if (routine != null && c.go.Live) StartCoroutine((MonoBehaviour)c, routine, null);
			return found;
		}

		internal static object Invoke(Component c, string name, object arg, out bool found)
		{
			found = false;
			if (!(c is MonoBehaviour)) return null;
			MethodInfo m = FindMethod(c.GetType(), name, arg != null);
			if (m == null) return null;
			found = true;
			ParameterInfo[] ps = m.GetParameters();
			Type pt = ps.Length > 0 ? ps[0].ParameterType : null;
			object[] args = pt == null ? null : new object[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		// SendMessage: every MonoBehaviour of an active object.
		internal static bool Send(GameObject go, string name, object arg)
		{
			bool got = false;
			if (go.destroyed || !go.activeInHierarchy) return false;
			foreach (Component c in go.components.ToArray()) if (!c.destroyed) got |= Call(c, name, arg);
			return got;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (!mb.go.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, routine = routine, method = method };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (true)
			{
				bool more = false;
				try { more = co.routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); }
				if (co.done) return;
				if (!more)
				{
					Stop(co);
					if (co.waiter != null && !co.waiter.done) Advance(co.waiter);
					return;
				}
				object y = co.routine.Current;
				co.frame = frame;
				co.yieldPhase = phase;
				co.until = 0;
				co.wait = null;
				co.phase = 7;
				if (y is IEnumerator) y = StartCoroutine(co.owner, (IEnumerator)y, null);
				Coroutine inner = y as Coroutine;
				if (inner != null)
				{
					if (inner.done) continue;
					inner.waiter = co;
					co.phase = 0;
				}
				else if (y is WaitForSeconds) co.until = time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForFixedUpdate) co.phase = 4;
				else if (y is WaitForEndOfFrame) co.phase = 11;
				else co.wait = y as AsyncOperation;
				return;
			}
		}

		internal static void Stop(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		static void Resume(int p)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.phase != p) continue;
				if (co.owner.destroyed || !co.owner.go.Live) { Stop(co); continue; }
				if (co.frame == frame && co.yieldPhase >= p) continue;
				if (co.until > time + 1e-5 || (co.wait != null && !co.wait.isDone)) continue;
				Advance(co);
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).go;
			if (!src) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, map);
			root.name = src.name + "(Clone)";
			root.tr.lp = place ? position : src.tr.position;
			root.tr.localRotation = place ? rotation : src.tr.rotation;
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is RectTransform) ((RectTransform)pair.Value).sizeDelta = ((RectTransform)pair.Key).sizeDelta;
				else if (pair.Key is Component && !(pair.Key is Transform)) Serialization.Copy(pair.Key, pair.Value, map);
			if (root.Live && !building) Activate(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
			if (src.tr is RectTransform) go.tr.ToRect();
			go.tr.lp = src.tr.lp;
			go.tr.lr = src.tr.lr;
			go.tr.ls = src.tr.ls;
			map[src] = go;
			map[src.tr] = go.tr;
			foreach (Component c in src.components)
				if (!(c is Transform))
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = go;
					go.components.Add(n);
					map[c] = n;
				}
			foreach (Transform t in src.tr.children)
			{
				GameObject child = CloneTree(t.go, map);
				child.tr.par = go.tr;
				go.tr.children.Add(child.tr);
			}
			return go;
		}
	}

	// What Unity's serializer does to a component's fields: defaults on AddComponent, copies on Instantiate.
	static class Serialization
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly Engine = typeof(Object).Assembly;

		static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static bool IsValueClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Assembly == Engine || t.IsDefined(typeof(SerializableAttribute), false);
			return IsValueClass(t);
		}

		static object New(Type t)
		{
			return t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		internal static void SetDefaults(Component c) { Fill(c, c.GetType(), new List<Type>()); }

		static void Fill(object o, Type type, List<Type> chain)
		{
			for (Type t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (IsSerialized(f) && !f.FieldType.IsValueType && f.GetValue(o) == null)
					{
						object v = Default(f.FieldType, chain);
						if (v != null) f.SetValue(o, v);
					}
		}

		static object Default(Type t, List<Type> chain)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Serializable(t) ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (IsList(t)) return Serializable(t) ? Activator.CreateInstance(t) : null;
			if (!IsValueClass(t) || chain.Contains(t)) return null;
			object o = New(t);
			chain.Add(t);
			Fill(o, t, chain);
			chain.Remove(t);
			return o;
		}

		// Component to component: scripts' serialized fields; engine components keep all their state.
		internal static void Copy(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (t.Assembly == Engine ? !f.IsInitOnly : IsSerialized(f))
						if (Serializable(f.FieldType)) f.SetValue(to, Value(f.GetValue(from), map, 0));
		}

		static object Value(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			Type t = v.GetType();
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Assembly == Engine)) return v;
			if (depth > 10) return null;
			if (t.IsArray)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Value(a.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (IsList(t))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(Value(e, map, depth + 1));
				return list;
			}
			object copy = t.IsValueType ? v : New(t);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(Fields))
					if (IsSerialized(f) && Serializable(f.FieldType)) f.SetValue(copy, Value(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}
}
