// The host part of the engine stand-in: it plays the engine's frame loop for the tests and the example,
// builds prefabs, feeds the next frame's input and resets the scene. Not part of the engine's API.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal sealed class Invocation { internal MonoBehaviour m_owner; internal string m_strName; internal float m_fAt; }

		internal static readonly List<GameObject> s_all = new List<GameObject>();
		internal static readonly List<Coroutine> s_cos = new List<Coroutine>();
		internal static readonly List<Invocation> s_invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static Touch[] s_nextTouches;
		static readonly HashSet<KeyCode> s_nextKeys = new HashSet<KeyCode>();
		static double s_dTime;

		// Everything Debug.Log* wrote ("Warning: " / "Error: " before warnings and errors).
		public static readonly List<string> Log = new List<string>();

		internal static List<GameObject> Scene() => s_all.FindAll(g => !g.m_bDead && g.InScene);
		internal static void StopOwned(MonoBehaviour m) { foreach (Coroutine c in s_cos) if (ReferenceEquals(c.m_owner, m)) c.m_bDone = true; }

		// Back to a fresh start: no objects (prefabs too), clock at 0, no input, PlayerPrefs or log.
		public static void Reset()
		{
			foreach (GameObject g in s_all) Forget(g);
			s_all.Clear();
			ClearScene();
			Resources.s_loaded.Clear();
			PlayerPrefs.DeleteAll();
			Log.Clear();
			s_dTime = 0;
			Time.time = Time.deltaTime = 0;
			Time.fixedDeltaTime = 0.02f; Time.frameCount = 0;
			Input.s_touches = new Touch[0]; Input.s_bHeld = Input.s_bWasHeld = false; Input.s_keys.Clear();
			Input.mousePosition = Input.acceleration = Vector3.zero;
			s_nextTouches = null; s_nextKeys.Clear();
			Screen.width = 1280; Screen.height = 800;
			Random.seed = 0;
		}

		// A new scene load: the scene's objects go at once (no messages); prefabs, PlayerPrefs and time stay.
		public static void ClearScene()
		{
			foreach (GameObject g in Scene()) Forget(g);
			s_all.RemoveAll(g => g.m_bDead);
			s_cos.Clear(); s_invokes.Clear(); s_destroys.Clear();
		}
		static void Forget(GameObject g) { g.m_bDead = true; foreach (Component c in g.m_comps) c.m_bDead = true; }

		// An object outside the scene, like an asset: what is added to it or below it gets no messages,
		// is never updated nor hit by rays; Object.Instantiate makes live scene copies of it.
		public static GameObject Prefab(string name) { return new GameObject(name) { m_bAsset = true }; }

		// Input of the next Step: touches for that Step only; a key is down for that Step only.
		public static void SetTouches(params Touch[] touches) => s_nextTouches = touches;
		public static void PressKey(KeyCode key) => s_nextKeys.Add(key);

		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (int i = (int)Math.Ceiling(seconds / dt - 1e-4); i > 0; i--) Step(dt);
		}

		// One frame: Start (scripts not yet started), FixedUpdate, bodies, Update, invokes and coroutines,
		// LateUpdate, animations, end-of-frame coroutines, due destroys. Scripts live at the frame's
		// start are the ones updated; those made during the frame start on the next one.
		public static void Step(float dt = 1f / 30f)
		{
			Time.deltaTime = Time.fixedDeltaTime = dt;
			s_dTime += dt;
			Time.time = (float)s_dTime;
			Time.frameCount++;
			Input.s_touches = s_nextTouches ?? new Touch[0];
			s_nextTouches = null;
			// As on a phone, touch 0 is the mouse: button 0 is held at its position while it is down.
			Input.s_bWasHeld = Input.s_bHeld;
			Input.s_bHeld = Input.touchCount > 0 && Input.s_touches[0].phase != TouchPhase.Ended && Input.s_touches[0].phase != TouchPhase.Canceled;
			if (Input.touchCount > 0) Input.mousePosition = Input.s_touches[0].position;
			Input.s_keys.Clear(); Input.s_keys.UnionWith(s_nextKeys); s_nextKeys.Clear();

			var live = new List<MonoBehaviour>();
			foreach (GameObject g in Scene())
				if (g.activeInHierarchy) foreach (Component c in g.m_comps) if (c is MonoBehaviour m && m.enabled) live.Add(m);
			foreach (MonoBehaviour m in live)
				if (Ok(m) && !m.m_bStarted) { m.m_bStarted = true; Msg.Call(m, "Start"); }
			Each(live, "FixedUpdate");
			foreach (Rigidbody r in Live<Rigidbody>()) r.Integrate(Time.deltaTime);
			Each(live, "Update");
			foreach (Invocation i in s_invokes.ToArray())
			{
				if (i.m_fAt > Time.time + 1e-4f) continue;
				s_invokes.Remove(i);
				if (i.m_owner) Msg.Call(i.m_owner, i.m_strName);
			}
			Coroutines(false);
			Each(live, "LateUpdate");
			foreach (Animation a in Live<Animation>()) if (a.enabled) a.Advance(Time.deltaTime);
			foreach (Animator a in Live<Animator>()) if (a.enabled) a.Advance(Time.deltaTime);
			Coroutines(true);
			foreach (var d in s_destroys.ToArray())
				if (d.Value <= Time.time + 1e-4f) { s_destroys.Remove(d); Object.Kill(d.Key); }
		}

		static bool Ok(MonoBehaviour m) => !m.m_bDead && m.enabled && m.m_go.Live;
		static void Each(List<MonoBehaviour> live, string message) { foreach (MonoBehaviour m in live) if (m.m_bStarted && Ok(m)) Msg.Call(m, message); }
		static List<T> Live<T>() where T : Component
		{
			var l = new List<T>();
			foreach (GameObject g in Scene()) if (g.activeInHierarchy) foreach (Component c in g.m_comps) if (c is T t) l.Add(t);
			return l;
		}
		static void Coroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_cos.ToArray()) if (!c.m_bDone && c.Ready(endOfFrame)) c.Step();
			s_cos.RemoveAll(c => c.m_bDone);
		}
	}
}
