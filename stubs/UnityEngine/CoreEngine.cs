// Stand-in for Unity's player loop: the frame loop on a simulated clock, the lifecycle messages,
// Invoke and coroutines, Destroy at the end of the frame, Instantiate, and scene loading from the
// host's scene table (SceneSpec) with blank objects for the fields the scene would have wired.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>One object of a scene: its name (a "a/b" path makes the parents), tag and components.</summary>
	public class SceneObjectSpec
	{
		public string Name;
		public string Tag = "Untagged";
		public int Layer;
		public bool Active = true;
		/// <summary>A prefab of the scene: not in the scene itself; a GameObject field named as its root gets it.</summary>
		public bool Prefab;
		/// <summary>A part that the code reaches only by its path or as a child: its components wire no fields.</summary>
		public bool Unwired;
		public string[] Components = new string[0];
		/// <summary>Field name → how many blank elements an array field of the scene's components gets.</summary>
		public Dictionary<string, int> ArraySizes = new Dictionary<string, int>();
		/// <summary>Field name → the value the scene gives a field (a number, a string; an enum by its name; null: a
		/// reference the scene leaves unassigned, which the filler then leaves null), or the items of a list the
		/// component holds (a Dropdown's options).</summary>
		public Dictionary<string, object> Values = new Dictionary<string, object>();
	}

	public class SceneSpec
	{
		public string Name;
		public List<SceneObjectSpec> Objects = new List<SceneObjectSpec>();
		public SceneSpec(string name) { Name = name; }
		public SceneSpec Add(string name, string tag, params string[] components)
		{
			Objects.Add(new SceneObjectSpec { Name = name, Tag = tag ?? "Untagged", Components = components });
			return this;
		}
		public SceneSpec Inactive(string name, params string[] components)
		{
			Objects.Add(new SceneObjectSpec { Name = name, Active = false, Components = components });
			return this;
		}
		/// <summary>A prefab (or, by an "a/b" path, a part of one) that the scene's components instantiate: the GameObject
		/// fields named as its root get it; its components' fields are wired within it.</summary>
		public SceneSpec Prefab(string name, params string[] components)
		{
			Objects.Add(new SceneObjectSpec { Name = name, Prefab = true, Components = components });
			return this;
		}
		public SceneSpec Part(string name, params string[] components)
		{
			Objects.Add(new SceneObjectSpec { Name = name, Unwired = true, Components = components });
			return this;
		}
		public SceneSpec Array(string field, int size) { Objects[Objects.Count - 1].ArraySizes[field] = size; return this; }
		public SceneSpec Value(string field, object value) { Objects[Objects.Count - 1].Values[field] = value; return this; }
		/// <summary>Field name (or an array field's name + index) → path of the scene object that a GameObject (or component) field of that name is wired to.</summary>
		public Dictionary<string, string> Links = new Dictionary<string, string>();
		public SceneSpec Link(string field, string path) { Links[field] = path; return this; }
		/// <summary>The tag and layer (by name) of the last object added.</summary>
		public SceneSpec Tagged(string tag, string layer) { Objects[Objects.Count - 1].Tag = tag; Objects[Objects.Count - 1].Layer = LayerMask.NameToLayer(layer); return this; }
		/// <summary>The last object added starts inactive (a prefab's part that the code shows when it needs it).</summary>
		public SceneSpec Hidden() { Objects[Objects.Count - 1].Active = false; return this; }
	}

	public static partial class Engine
	{
		/// <summary>
		/// The clock advances by this fixed amount every frame (1/60 s unless changed), unlike
		/// Unity, where the frame time follows real elapsed time.
		/// </summary>
		public static float FrameStep = 1f / 60f;
		public static event Action Ticked;
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly Dictionary<string, SceneSpec> s_Scenes = new Dictionary<string, SceneSpec>();
		static readonly List<(Object obj, float at)> s_Destroys = new List<(Object, float)>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<Routine> s_Routines = new List<Routine>();
		static string s_PendingScene;
		internal static string s_ActiveScene = "";

		class Invocation { public MonoBehaviour Owner; public string Method; public float At; public float Repeat; }

		public static void Reset()
		{
			s_Objects.Clear(); s_Destroys.Clear(); s_Invokes.Clear(); s_Routines.Clear();
			s_PendingScene = null; s_ActiveScene = ""; Ticked = null; s_Started.Clear(); s_Blanks.Clear(); s_SceneMade.Clear();
			Time.Reset();
			PlayerPrefs.Reload();
			AssetBundle.UnloadAllAssetBundles(true);
		}

		public static void RegisterScene(SceneSpec spec) { s_Scenes[spec.Name] = spec; }

		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static List<GameObject> LiveObjects() { return s_Objects.Where(o => !o.m_Destroyed).ToList(); }

		public static IEnumerable<T> ActiveComponents<T>()
		{
			foreach (var go in LiveObjects())
				if (go.activeInHierarchy)
					foreach (var c in go.m_Components.ToList())
						if (!c.m_Destroyed && c is T t && (!(c is Behaviour b) || b.enabled)) yield return t;
		}

		// ---- types and reflection ----
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		public static Type FindType(string name)
		{
			if (s_Types.TryGetValue(name, out var t)) return t;
			foreach (var asm in new[] { "Game", "Plugins" })
				try { Assembly.Load(asm); } catch (Exception) { }
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				t = types.FirstOrDefault(x => x.Name == name || x.FullName == name);
				if (t != null) break;
			}
			s_Types[name] = t;
			return t;
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			if (s_Methods.TryGetValue((type, name, args), out var found)) return found;
			for (var t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition) { found = m; break; }
			s_Methods[(type, name, args)] = found;
			return found;
		}

		internal static object Call(Component c, string method, params object[] args)
		{
			var m = FindMethod(c.GetType(), method, args.Length);
			if (m == null) return null;
			object r;
			try { r = m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			if (r is IEnumerator e2 && c is MonoBehaviour mb) StartCoroutine(mb, e2, null);
			return r;
		}

		public static bool NeedsRectTransform(Type t)
		{
			for (var b = t; b != null; b = b.BaseType)
				if (b.Name == "UIBehaviour" || b.Name == "Canvas" || b == typeof(RectTransform)) return true;
			return false;
		}
		internal static bool CanGrow(Type t) { return typeof(Component).IsAssignableFrom(t) && Concrete(t) != null; }
		internal static Type Concrete(Type t)
		{
			if (!t.IsAbstract && !t.IsInterface) return t;
			return null;
		}

		// ---- components and the lifecycle ----
		internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
		{
			if (type == typeof(Transform)) return go.transform;
			if (type == typeof(RectTransform) || NeedsRectTransform(type)) EnsureRect(go);
			if (type == typeof(RectTransform)) return go.transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (lifecycle && go.activeInHierarchy && !go.m_IsAsset) Awaken(c);
			return c;
		}

		static void EnsureRect(GameObject go)
		{
			if (go.m_Transform is RectTransform) return;
			var old = go.m_Transform;
			var rt = new RectTransform { m_GameObject = go };
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			rt.m_Children.AddRange(old.m_Children);
			foreach (var ch in old.m_Children) ch.m_Parent = rt;
			rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
			go.m_Transform = rt;
			go.m_Components[go.m_Components.IndexOf(old)] = rt;
		}

		static readonly HashSet<Component> s_Started = new HashSet<Component>(ReferenceEqualityComparer.Instance);
		static void Awaken(Component c)
		{
			if (c.m_Awoken) return;
			c.m_Awoken = true;
			if (!(c is MonoBehaviour)) return;
			Call(c, "Awake");
			if (!c.m_Destroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static List<GameObject> Descendants(GameObject go, bool activeOnly)
		{
			var list = new List<GameObject>();
			void Walk(GameObject g)
			{
				if (activeOnly && !g.activeInHierarchy) return;
				list.Add(g);
				foreach (var ch in g.transform.m_Children.ToList()) Walk(ch.gameObject);
			}
			Walk(go);
			return list;
		}

		internal static void Collect(GameObject go, Type type, bool includeInactive, List<Component> into)
		{
			foreach (var g in Descendants(go, !includeInactive))
				foreach (var c in g.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) into.Add(c);
		}

		internal static Dictionary<GameObject, bool> ActivityOf(GameObject go)
		{
			return Descendants(go, false).ToDictionary(g => g, g => g.activeInHierarchy);
		}

		internal static void ActivityChanged(Dictionary<GameObject, bool> before)
		{
			foreach (var kv in before)
			{
				var g = kv.Key;
				if (g.m_Destroyed || g.m_IsAsset) continue;
				bool now = g.activeInHierarchy;
				if (now == kv.Value) continue;
				foreach (var c in g.m_Components.ToList())
				{
					if (c.m_Destroyed) continue;
					if (now)
					{
						if (!c.m_Awoken) Awaken(c);
						else if (c is MonoBehaviour mb && mb.enabled) Call(c, "OnEnable");
					}
					else
					{
						if (c is MonoBehaviour mb && c.m_Awoken)
						{
							if (mb.enabled) Call(c, "OnDisable");
							StopCoroutines(mb, r => true);
						}
					}
				}
			}
		}

		// ---- messages ----
		internal static void SendMessage(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in go.m_Components.ToList())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour) || !go.activeInHierarchy) continue;
				MethodInfo m = null;
				if (hasValue)
				{
					for (var t = c.GetType(); t != null && m == null && t != typeof(object); t = t.BaseType)
						m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1 && (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
				}
				m = m ?? FindMethod(c.GetType(), method, 0);
				if (m == null) continue;
				received = true;
				try
				{
					var r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null);
					if (r is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, null);
				}
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new Invocation { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) { s_Invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) { return s_Invokes.Any(i => i.Owner == (object)owner && (method == null || i.Method == method)); }

		static void RunInvokes()
		{
			foreach (var inv in s_Invokes.ToList())
			{
				if (!s_Invokes.Contains(inv)) continue;
				if (inv.Owner.m_Destroyed) { s_Invokes.Remove(inv); continue; }
				if (inv.At > Time.time + 1e-5f) continue;
				if (inv.Repeat > 0) inv.At += inv.Repeat; else s_Invokes.Remove(inv);
				if (inv.Owner.gameObject.activeInHierarchy || inv.Repeat <= 0) Call(inv.Owner, inv.Method);
			}
		}

		// ---- coroutines ----
		internal class Routine
		{
			public MonoBehaviour Owner;
			public IEnumerator Root;
			public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
			public string MethodName;
			public Coroutine Handle;
			public object Wait;
			public float WaitUntilTime;
			public bool Done;
			public int Created;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Routine { Owner = owner, Root = routine, MethodName = methodName, Handle = new Coroutine(), Created = Time.frameCount };
			r.Handle.m_Routine = r;
			r.Stack.Push(routine);
			s_Routines.Add(r);
			Advance(r);
			return r.Handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Routine, bool> which)
		{
			foreach (var r in s_Routines.Where(r => r.Owner == (object)owner && which(r)).ToList()) { r.Done = true; s_Routines.Remove(r); }
		}

		static bool Ready(Routine r, bool endOfFrame)
		{
			var w = r.Wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			switch (w)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time + 1e-5f >= r.WaitUntilTime;
				case Coroutine c: return c.m_Routine == null || c.m_Routine.Done;
				case AsyncOperation op: return op.isDone;
			}
			var p = w.GetType().GetProperty("isDone");
			if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(w);
			return true;
		}

		static void Advance(Routine r)
		{
			while (!r.Done)
			{
				if (r.Owner.m_Destroyed) { r.Done = true; break; }
				var top = r.Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); r.Done = true; break; }
				if (r.Done) break;
				if (!more)
				{
					r.Stack.Pop();
					if (r.Stack.Count == 0) { r.Done = true; break; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { r.Stack.Push(nested); continue; }
				r.Wait = y;
				if (y is WaitForSeconds ws) r.WaitUntilTime = Time.time + ws.m_Seconds;
				break;
			}
			if (r.Done) s_Routines.Remove(r);
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (var r in s_Routines.ToList())
			{
				if (r.Done || !s_Routines.Contains(r)) continue;
				if (r.Owner.m_Destroyed || !r.Owner.gameObject.activeInHierarchy) { r.Done = true; s_Routines.Remove(r); continue; }
				if (r.Created == Time.frameCount && !endOfFrame) continue;
				if (Ready(r, endOfFrame)) { r.Wait = null; Advance(r); }
			}
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object o, float t) { s_Destroys.Add((o, Time.time + t)); }

		static void RunDestroys(bool all)
		{
			foreach (var d in s_Destroys.ToList())
			{
				if (!all && d.at > Time.time + 1e-5f) continue;
				s_Destroys.Remove(d);
				if (!d.obj.m_Destroyed) DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o is GameObject go)
			{
				foreach (var g in Descendants(go, false).AsEnumerable().Reverse())
				{
					bool wasActive = g.activeInHierarchy;
					foreach (var c in g.m_Components.ToList()) DestroyComponent(c, wasActive);
					g.m_Destroyed = true;
					s_Objects.Remove(g);
				}
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
			}
			else if (o is Component c)
			{
				// In this stub, destroying a Transform destroys its whole GameObject, unlike
				// Unity, which refuses to destroy a Transform component and logs an error instead.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				DestroyComponent(c, c.gameObject != null && c.gameObject.activeInHierarchy);
				c.gameObject?.m_Components.Remove(c);
			}
			else o.m_Destroyed = true;
		}

		static void DestroyComponent(Component c, bool wasActive)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour mb && c.m_Awoken)
			{
				if (wasActive && mb.enabled) Call(c, "OnDisable");
				Call(c, "OnDestroy");
				StopCoroutines(mb, r => true);
				CancelInvoke(mb, null);
			}
			c.m_Destroyed = true;
			s_Started.Remove(c);
		}

		// ---- the frame ----
		public static void Frame()
		{
			LoadPending();
			Time.Advance(FrameStep);
			RunStarts();
			// FixedUpdate runs exactly once per simulated frame here, unlike Unity, which runs it
			// on its own fixed time step, so a single frame there may run it zero, one or several
			// times.
			foreach (var mb in ActiveComponents<MonoBehaviour>().ToList()) if (mb.m_Awoken && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, "FixedUpdate");
			foreach (var mb in ActiveComponents<MonoBehaviour>().ToList()) if (s_Started.Contains(mb) && mb.isActiveAndEnabled) Call(mb, "Update");
			RunInvokes();
			Ticked?.Invoke();
			RunRoutines(false);
			foreach (var mb in ActiveComponents<MonoBehaviour>().ToList()) if (s_Started.Contains(mb) && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
			foreach (var mb in ActiveComponents<MonoBehaviour>().ToList()) if (s_Started.Contains(mb) && mb.isActiveAndEnabled) Call(mb, "OnGUI");
			RunRoutines(true);
			RunDestroys(false);
			LoadPending();
		}

		/// <summary>A scene asked for during the frame loads at its end; one asked for between frames, at the next start.</summary>
		static void LoadPending()
		{
			if (s_PendingScene == null) return;
			var name = s_PendingScene;
			s_PendingScene = null;
			LoadSceneNow(name);
		}

		static void RunStarts()
		{
			foreach (var mb in ActiveComponents<MonoBehaviour>().ToList())
			{
				if (s_Started.Contains(mb) || !mb.m_Awoken || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
				s_Started.Add(mb);
				Call(mb, "Start");
			}
		}

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void RaiseFocus(bool focus) { foreach (var mb in ActiveComponents<MonoBehaviour>().ToList()) Call(mb, "OnApplicationFocus", focus); }

		// ---- scenes ----
		internal static void RequestLoad(string name) { s_PendingScene = name; }

		public static void LoadSceneNow(string name)
		{
			if (!s_Scenes.TryGetValue(name, out var spec))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (var go in LiveObjects().Where(g => g.transform.m_Parent == null && !g.m_Persistent).ToList()) DestroyNow(go);
			RunDestroys(true);
			s_Destroys.Clear();
			s_ActiveScene = name;
			s_Prefabs.Clear();
			var made = new List<Component>();
			var unwired = new HashSet<Component>();
			var sizes = new Dictionary<string, int>();
			foreach (var os in spec.Objects)
			{
				var types = os.Components.Select(n => FindType(n) ?? throw new InvalidOperationException("scene " + name + ": no type " + n)).ToList();
				var go = os.Prefab ? MakePrefabPath(os.Name, types.Any(NeedsRectTransform)) : MakePath(os.Name, types.Any(NeedsRectTransform));
				go.tag = os.Tag;
				go.layer = os.Layer;
				go.IsBlank = true;
				go.m_ActiveSelf = os.Active;
				foreach (var t in types) made.Add(SetValues(AddComponent(go, t, false), os.Values));
				if (os.Unwired) unwired.UnionWith(go.m_Components);
				foreach (var kv in os.ArraySizes) sizes[kv.Key] = kv.Value;
			}
			var filled = new HashSet<Component>();
			// A prefab's fields take its own components first, then the scene's; the scene's never take a prefab's.
			var inScene = made.Where(s => !s.transform.root.gameObject.m_IsAsset && !unwired.Contains(s)).ToList();
			s_SceneMade = inScene;
			s_Links = spec.Links;
			foreach (var c in made.ToList()) Fill(c, c.transform.root.gameObject.m_IsAsset ? made.Where(s => s.transform.root == c.transform.root).Concat(inScene).ToList() : inScene, sizes, 0, filled);
			foreach (var c in made.Concat(s_Blanks).ToList())
				if (!c.m_Destroyed && c.gameObject.activeInHierarchy && !c.transform.root.gameObject.m_IsAsset) Awaken(c);
			s_Blanks.Clear();
			s_Given.Clear();
			SceneManagement.SceneManager.RaiseLoaded(name);
		}

		static readonly HashSet<(Component, string)> s_Given = new HashSet<(Component, string)>();

		static Component SetValues(Component c, Dictionary<string, object> values)
		{
			const BindingFlags own = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (var kv in values)
				for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					var f = t.GetField(kv.Key, own);
					// A list that the component holds (a Dropdown's options) takes the given items, each made from its value.
					if (f == null && t.GetProperty(kv.Key, own)?.GetValue(c) is IList list)
					{
						foreach (var v in (IEnumerable)kv.Value) list.Add(Activator.CreateInstance(list.GetType().GetGenericArguments()[0], v));
						break;
					}
					if (f == null) continue;
					f.SetValue(c, f.FieldType.IsEnum && kv.Value is string e ? Enum.Parse(f.FieldType, e) : Convert.ChangeType(kv.Value, f.FieldType));
					s_Given.Add((c, f.Name));
					break;
				}
			return c;
		}

		static GameObject MakePath(string path, bool rect)
		{
			var parts = path.Split('/');
			Transform parent = null;
			GameObject go = null;
			for (int i = 0; i < parts.Length; i++)
			{
				go = null;
				var siblings = parent == null ? LiveObjects().Where(g => g.transform.m_Parent == null).Select(g => g.transform) : parent.m_Children;
				if (i < parts.Length - 1) go = siblings.FirstOrDefault(t => t.name == parts[i])?.gameObject;
				if (go == null)
				{
					go = new GameObject(parts[i], rect || (parent is RectTransform)) { IsBlank = true };
					if (parent != null) go.transform.SetParent(parent, false);
				}
				parent = go.transform;
			}
			return go;
		}

		// The prefabs of the loaded scene, by root name.
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

		static GameObject MakePrefabPath(string path, bool rect)
		{
			var parts = path.Split('/');
			if (!s_Prefabs.TryGetValue(parts[0], out var go)) s_Prefabs[parts[0]] = go = new GameObject(parts[0], rect, true) { IsBlank = true };
			for (int i = 1; i < parts.Length; i++)
			{
				var next = go.transform.m_Children.FirstOrDefault(t => t.name == parts[i] && i < parts.Length - 1)?.gameObject;
				if (next == null)
				{
					next = new GameObject(parts[i], rect || go.transform is RectTransform, true) { IsBlank = true };
					next.transform.SetParent(go.transform, false);
				}
				go = next;
			}
			return go;
		}

		internal static Transform MakeBlankChild(Transform parent, string name)
		{
			var go = new GameObject(name, parent is RectTransform) { IsBlank = true };
			go.transform.SetParent(parent, false);
			return go.transform;
		}

		// Blank objects made for the fields of the scene's components.
		static readonly List<Component> s_Blanks = new List<Component>();
		static Dictionary<string, string> s_Links = new Dictionary<string, string>();

		// The scene's own components as the table made them: what a grown component's fields take first.
		static List<Component> s_SceneMade = new List<Component>();

		// A component that a blank object grows (a blank prefab's part) comes wired like a scene's: its
		// null fields take the scene's components of their types, else blanks, before it wakes.
		internal static Component Grow(GameObject go, Type type)
		{
			var c = AddComponent(go, type, false);
			int before = s_Blanks.Count;
			if (!(c is Transform)) Fill(c, s_SceneMade.Where(s => !s.m_Destroyed).ToList(), new Dictionary<string, int>(), 0, new HashSet<Component>());
			var made = s_Blanks.Skip(before).ToList();
			s_Blanks.RemoveRange(before, made.Count);
			if (go.activeInHierarchy && !go.m_IsAsset) Awaken(c);
			foreach (var b in made) if (!b.m_Destroyed && b.gameObject.activeInHierarchy) Awaken(b);
			return c;
		}
		const int MaxFillDepth = 3;

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		/// <summary>
		/// In this stub, a serialized Object field that the scene table leaves null is wired to
		/// another component of its type from the scene, or else to a newly made blank object
		/// (nested up to MaxFillDepth levels), unlike Unity, where an unassigned reference simply
		/// stays null.
		/// </summary>
		static void Fill(Component c, List<Component> scene, Dictionary<string, int> sizes, int depth, HashSet<Component> filled)
		{
			if (!filled.Add(c) || depth > MaxFillDepth) return;
			for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				if (t.Assembly == typeof(Engine).Assembly) break;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f) || s_Given.Contains((c, f.Name))) continue;
					var ft = f.FieldType;
					if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
					{
						var arr = (Array)f.GetValue(c);
						if (arr == null)
						{
							arr = System.Array.CreateInstance(ft.GetElementType(), sizes.TryGetValue(f.Name, out var n) ? n : 1);
							f.SetValue(c, arr);
						}
						for (int i = 0; i < arr.Length; i++)
							if (arr.GetValue(i) == null || (Object)arr.GetValue(i) == null)
								arr.SetValue(s_Links.TryGetValue(f.Name + i, out var ep) ? Linked(ft.GetElementType(), f.Name + i, ep) : Blank(ft.GetElementType(), f.Name + i, c, scene, sizes, depth, filled, false), i);
					}
					else if (typeof(Object).IsAssignableFrom(ft) && s_Links.TryGetValue(f.Name, out var path) && f.GetValue(c) as Object == null)
					{
						var target = LiveObjects().FirstOrDefault(g => PathOf(g) == path) ?? throw new InvalidOperationException("scene link " + f.Name + ": no object " + path);
						f.SetValue(c, ft == typeof(GameObject) ? (object)target : target.GetComponent(ft));
					}
					else if (typeof(Object).IsAssignableFrom(ft))
					{
						var v = f.GetValue(c) as Object;
						if (v == null) f.SetValue(c, Blank(ft, f.Name, c, scene, sizes, depth, filled, true));
					}
				}
			}
		}

		// The scene object a linked field (or array element, by "field" + index) is wired to.
		static object Linked(Type ft, string field, string path)
		{
			var target = LiveObjects().FirstOrDefault(g => PathOf(g) == path) ?? throw new InvalidOperationException("scene link " + field + ": no object " + path);
			return ft == typeof(GameObject) ? (object)target : target.GetComponent(ft);
		}

		static GameObject PlaceBlank(GameObject go, Component owner, bool inPrefab)
		{
			if (inPrefab) go.transform.SetParent(owner.transform, false);
			return go;
		}

		static Object Blank(Type type, string name, Component owner, List<Component> scene, Dictionary<string, int> sizes, int depth, HashSet<Component> filled, bool useScene)
		{
			if (useScene && typeof(Component).IsAssignableFrom(type))
			{
				var own = scene.FirstOrDefault(s => s != owner && type.IsInstanceOfType(s) && !(s is Transform));
				if (own != null) return own;
			}
			// A prefab's blanks are parts of it, so that each copy gets its own.
			bool inPrefab = owner.transform.root.gameObject.m_IsAsset;
			if (type == typeof(GameObject)) return s_Prefabs.TryGetValue(name, out var prefab) ? prefab : PlaceBlank(new GameObject(name, true, inPrefab) { IsBlank = true }, owner, inPrefab);
			if (typeof(Component).IsAssignableFrom(type))
			{
				var ct = Concrete(type);
				if (ct == null) return null;
				var go = PlaceBlank(new GameObject(name, NeedsRectTransform(ct) || type == typeof(Transform), inPrefab) { IsBlank = true }, owner, inPrefab);
				var comp = AddComponent(go, ct, false);
				if (!inPrefab) s_Blanks.Add(comp);
				if (!(comp is Transform)) Fill(comp, scene, sizes, depth + 1, filled);
				return comp;
			}
			var at = Concrete(type);
			if (at == null) return null;
			var asset = (Object)Activator.CreateInstance(at, true);
			asset.name = name;
			return asset;
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var root = CopyTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			if (parent != null) root.transform.SetParent(parent, false);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (var kv in map) if (kv.Value is Component c && !(c is Transform)) Remap(c, map);
			foreach (var g in Descendants(root, false))
				if (g.activeInHierarchy) foreach (var c in g.m_Components.ToList()) Awaken(c);
			return original is GameObject ? (Object)root : map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform) { IsBlank = src.IsBlank, tag = src.tag, layer = src.layer };
			go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (src.transform is RectTransform sr && go.transform is RectTransform dr)
			{
				dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax;
			}
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var copy = (Component)c.CloneShallow();
				copy.m_GameObject = go; copy.m_Awoken = false; copy.m_Destroyed = false;
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (var ch in src.transform.m_Children.ToList())
			{
				var cc = CopyTree(ch.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (var t = c.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(c);
					if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
					else if (v is Array arr && !f.IsInitOnly)
					{
						var copy = (Array)arr.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) copy.SetValue(ne, i);
						f.SetValue(c, copy);
					}
					else if (v is IList list && v.GetType().IsGenericType && !f.IsInitOnly)
					{
						var copy = (IList)Activator.CreateInstance(v.GetType());
						foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var ne) ? ne : e);
						f.SetValue(c, copy);
					}
				}
		}

		internal static bool Matches(GameObject go, string path)
		{
			if (!path.Contains("/")) return go.name == path;
			var parts = path.TrimStart('/').Split('/');
			var t = go.transform;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.m_Parent)
				if (t == null || t.name != parts[i]) return false;
			return !path.StartsWith("/") || t == null;
		}

		public static string PathOf(GameObject go)
		{
			var names = new List<string>();
			for (var t = go.transform; t != null; t = t.m_Parent) names.Insert(0, t.name);
			return string.Join("/", names);
		}
	}
}
