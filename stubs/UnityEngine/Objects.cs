// Plain stand-in for the engine's API: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour), messages called by reflection, coroutines and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class HideInInspector : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

	public class Object
	{
		static int s_iNextId;
		int m_iId = ++s_iNextId;
		internal bool m_bDead;
		string m_strName;
		public virtual string name { get => m_strName; set => m_strName = value; }
		public override string ToString() => name + " (" + GetType().Name + ")";
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && !this;
		public override int GetHashCode() => m_iId;
		public static implicit operator bool(Object o) => (object)o != null && !o.m_bDead;
		public static bool operator ==(Object a, Object b) { bool ba = a, bb = b; return ba && bb ? ReferenceEquals(a, b) : ba == bb; }
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);
		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if (obj) EngineHost.s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static T FindObjectOfType<T>() where T : Object => (T)FindAll(typeof(T)).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();

		static List<Object> FindAll(Type t)
		{
			var l = new List<Object>();
			foreach (GameObject g in EngineHost.Scene())
			{
				if (!g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.m_comps) if (t.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		static Object Clone(Object o, Vector3? pos, Quaternion? rot)
		{
			if (!o) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = o as GameObject ?? (o as Component)?.gameObject;
			if (src == null)
			{
				var a = (Object)o.MemberwiseClone();
				a.m_iId = ++s_iNextId; a.name = o.name + "(Clone)";
				return a;
			}
			var map = new Dictionary<Object, Object>();
			GameObject dst = CopyTree(src, null, map);
			dst.name = src.name + "(Clone)";
			dst.m_tr.m_kLocalPos = pos ?? src.m_tr.position;
			dst.m_tr.m_kLocalRot = Quaternion.Norm(rot ?? src.m_tr.rotation);
			foreach (var kv in map)
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
			if (dst.Live) Lifecycle.Activate(dst);
			return map[o];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var d = new GameObject(s.name) { m_bActive = s.m_bActive, tag = s.tag, layer = s.layer };
			map[s] = d; map[s.m_tr] = d.m_tr;
			Transform t = d.m_tr;
			t.m_kLocalPos = s.m_tr.m_kLocalPos; t.m_kLocalRot = s.m_tr.m_kLocalRot; t.m_kLocalScale = s.m_tr.m_kLocalScale;
			if ((object)parent != null) { t.m_pParent = parent; parent.m_children.Add(t); }
			foreach (Component c in s.m_comps)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_go = d; d.m_comps.Add(n); map[c] = n;
				if (c is Behaviour b) ((Behaviour)n).m_bEnabled = b.m_bEnabled;
			}
			foreach (Transform ch in s.m_tr.m_children) CopyTree(ch.gameObject, t, map);
			return d;
		}

		// Copies every instance field below the engine's base classes; references into the cloned
		// hierarchy point at the clones; arrays, lists and [Serializable] classes are copied.
		static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
		{
			// Private fields without a serialization attribute are copied too, and so are
			// Dictionaries. Unity's Instantiate copies only serialized fields and leaves the
			// others at their initial values.
			for (Type t = s.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(d, Remap(f.GetValue(s), map, depth));
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (v is Array a)
			{
				var n = (Array)a.Clone();
				if (!t.GetElementType().IsPrimitive) for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Remap(e, map, depth));
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) n[e.Key] = Remap(e.Value, map, depth);
				return n;
			}
			// A field holding a class object that is not [Serializable] ends up pointing at the
			// same object in both copies. Unity does not serialize such fields, so its clone would
			// not share that object.
			if (!t.IsValueType && depth < 8 && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(v is Delegate))
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}

		internal static void Kill(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				if (g.Live) Lifecycle.Deactivate(g);
				Transform p = g.m_tr.m_pParent;
				if ((object)p != null) p.m_children.Remove(g.m_tr);
				KillTree(g);
			}
			else if (o is Component c)
			{
				// Destroying a Transform silently does nothing here, while Unity also refuses but
				// logs an error.
				if (c is Transform) return;
				if (c is MonoBehaviour m)
				{
					if (m.m_bLive) { m.m_bLive = false; Msg.Call(m, "OnDisable"); }
					EngineHost.StopOwned(m);
					if (m.m_bAwoken) Msg.Call(m, "OnDestroy");
				}
				c.m_go.m_comps.Remove(c);
				c.m_bDead = true;
			}
			else o.m_bDead = true;
		}

		static void KillTree(GameObject g)
		{
			foreach (Component c in g.m_comps.ToArray())
			{
				if (c is MonoBehaviour m) { EngineHost.StopOwned(m); if (m.m_bAwoken) Msg.Call(m, "OnDestroy"); }
				c.m_bDead = true;
			}
			g.m_bDead = true;
			EngineHost.s_all.Remove(g);
			foreach (Transform t in g.m_tr.m_children.ToArray()) KillTree(t.gameObject);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_comps = new List<Component>();
		internal bool m_bActive = true, m_bAsset;
		internal readonly Transform m_tr;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_tr = new Transform { m_go = this };
			m_comps.Add(m_tr);
			EngineHost.s_all.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => m_tr;
		public GameObject gameObject => this;
		public bool activeSelf => m_bActive;
		public bool activeInHierarchy => m_bActive && ((object)m_tr.m_pParent == null || m_tr.m_pParent.m_go.activeInHierarchy);
		// In the scene (not under a prefab made by EngineHost.Prefab) and active.
		internal bool InScene => !m_tr.root.m_go.m_bAsset;
		internal bool Live => !m_bDead && InScene && activeInHierarchy;

		public void SetActive(bool value)
		{
			if (m_bActive == value) return;
			bool was = Live;
			m_bActive = value;
			Refresh(was);
		}
		internal void Refresh(bool was)
		{
			bool now = Live;
			if (now && !was) Lifecycle.Activate(this);
			else if (was && !now) Lifecycle.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.m_go = this;
			m_comps.Add(c);
			if (c is MonoBehaviour m && Live) Lifecycle.Wake(m);
			return c;
		}

		public Component GetComponent(Type t) { foreach (Component c in m_comps) if (t.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => m_comps.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => Below<T>(includeInactive, true).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Below<T>(includeInactive, false).ToArray();
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_tr; (object)t != null; t = t.m_pParent)
				if (t.m_go.activeInHierarchy) { T c = t.m_go.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}
		List<T> Below<T>(bool inactive, bool one)
		{
			var l = new List<T>();
			if (inactive || activeInHierarchy) Collect(l, inactive, one);
			return l;
		}
		void Collect<T>(List<T> l, bool inactive, bool one)
		{
			foreach (Component c in m_comps) if (c is T x) { l.Add(x); if (one) return; }
			foreach (Transform ch in m_tr.m_children)
			{
				if (one && l.Count > 0) return;
				if (inactive || ch.m_go.m_bActive) ch.m_go.Collect(l, inactive, one);
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = 0)
		{
			bool any = false;
			if (activeInHierarchy)
				foreach (Component c in m_comps.ToArray())
					if (c is MonoBehaviour mb && !mb.m_bDead) any |= Msg.Call(mb, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string n = name.TrimStart('/');
			foreach (GameObject g in EngineHost.Scene())
			{
				if (!g.activeInHierarchy) continue;
				string p = g.name;
				for (Transform t = g.m_tr.m_pParent; (object)t != null; t = t.m_pParent) p = t.name + "/" + p;
				if (name.StartsWith("/") ? p == n : p == n || p.EndsWith("/" + n)) return g;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_go;
		internal bool m_bAwoken, m_bLive, m_bStarted;
		public GameObject gameObject => m_go;
		public Transform transform => m_go.m_tr;
		public override string name { get => m_go.name; set => m_go.name = value; }
		public T GetComponent<T>() => m_go.GetComponent<T>();
		public T[] GetComponents<T>() => m_go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
		public void SendMessage(string methodName, SendMessageOptions options) => m_go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = 0) => m_go.SendMessage(methodName, value, options);
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Renderer renderer => GetComponent<Renderer>();
	}

	public class Behaviour : Component
	{
		internal bool m_bEnabled = true;
		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				var m = this as MonoBehaviour;
				if (m == null || !m.m_bAwoken || !m_go.Live) return;
				if (value && !m.m_bLive) { m.m_bLive = true; Msg.Call(m, "OnEnable"); }
				else if (!value && m.m_bLive) { m.m_bLive = false; Msg.Call(m, "OnDisable"); }
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { m_e = routine, m_owner = this };
			if (!m_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				c.m_bDone = true;
				return c;
			}
			EngineHost.s_cos.Add(c);
			c.Step();
			return c;
		}
		public void StopAllCoroutines() => EngineHost.StopOwned(this);
		public void Invoke(string methodName, float time) { EngineHost.s_invokes.Add(new EngineHost.Invocation { m_owner = this, m_strName = methodName, m_fAt = Time.time + time }); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_fSeconds; public WaitForSeconds(float seconds) { m_fSeconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator m_e;
		internal MonoBehaviour m_owner;
		internal bool m_bDone;
		internal object m_wait;
		internal float m_fUntil;
		internal int m_iFrame;

		internal bool Ready(bool endOfFrame)
		{
			if (endOfFrame) return m_wait is WaitForEndOfFrame;
			if (m_wait is WaitForEndOfFrame || m_iFrame >= Time.frameCount) return false;
			return m_wait is Coroutine k ? k.m_bDone : Time.time + 1e-4f >= m_fUntil;
		}

		internal void Step()
		{
			if (m_bDone) return;
			if (!m_owner || !m_owner.m_go.activeInHierarchy) { m_bDone = true; return; }
			m_iFrame = Time.frameCount;
			bool more;
			try { more = m_e.MoveNext(); }
			catch { m_bDone = true; throw; }
			if (!more)
			{
				m_bDone = true;
				foreach (Coroutine c in EngineHost.s_cos.ToArray()) if (c.m_wait == this && !c.m_bDone) c.Step();
				return;
			}
			m_wait = m_e.Current;
			m_fUntil = m_wait is WaitForSeconds w ? Time.time + w.m_fSeconds : 0;
		}
	}

	// Lifecycle messages: Awake then OnEnable on activation, OnDisable on deactivation.
	internal static class Lifecycle
	{
		internal static void Wake(MonoBehaviour m)
		{
			if (m.m_bDead) return;
			if (!m.m_bAwoken) { m.m_bAwoken = true; Msg.Call(m, "Awake"); }
			if (m.m_bEnabled && !m.m_bLive && !m.m_bDead && m.m_go.Live) { m.m_bLive = true; Msg.Call(m, "OnEnable"); }
		}
		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.m_comps.ToArray()) if (c is MonoBehaviour m && g.Live) Wake(m);
			foreach (Transform t in g.m_tr.m_children.ToArray()) if (t.m_go.m_bActive && t.m_go.Live) Activate(t.m_go);
		}
		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.m_comps.ToArray())
			{
				if (!(c is MonoBehaviour m)) continue;
				EngineHost.StopOwned(m);
				if (m.m_bLive) { m.m_bLive = false; Msg.Call(m, "OnDisable"); }
			}
			foreach (Transform t in g.m_tr.m_children.ToArray()) if (t.m_go.m_bActive) Deactivate(t.m_go);
		}
	}

	// Calls a script's method by name as the engine does: private or public, declared on the script's
	// class or a base class; an IEnumerator result is started as a coroutine.
	internal static class Msg
	{
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] r;
			if (s_cache.TryGetValue(key, out r)) return r;
			var l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.ContainsGenericParameters && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
			return s_cache[key] = l.ToArray();
		}

		// With an argument: a method taking it, else one taking none. Without (null): one taking none,
		// else one whose parameter is optional (its default), else one taking a reference (null).
		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo pick = null;
			object[] args = null;
			int best = 0;
			foreach (MethodInfo m in Find(mb.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				Type pt = ps.Length == 1 ? ps[0].ParameterType : null;
				int score = ps.Length == 0 ? (arg == null ? 4 : 1) : pt == null ? 0 : arg != null ? (pt.IsInstanceOfType(arg) ? 4 : 0) : ps[0].IsOptional ? 3 : pt.IsValueType ? 0 : 2;
				if (score > best) { best = score; pick = m; args = ps.Length == 0 ? null : new[] { arg == null && ps[0].IsOptional ? ps[0].DefaultValue : arg }; }
			}
			if (pick == null) return false;
			object r;
			try { r = pick.Invoke(mb, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (r is IEnumerator co) mb.StartCoroutine(co);
			return true;
		}
	}
}
