// Plain stand-in for the engine's API: Transform (a real hierarchy), Camera, Animation and Animator
// (clips only keep time; no pose is computed).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_pParent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_kLocalPos, m_kLocalScale = Vector3.one;
		internal Quaternion m_kLocalRot = Quaternion.identity;
		internal Transform() { }

		public Vector3 localPosition { get => m_kLocalPos; set => m_kLocalPos = value; }
		public Quaternion localRotation { get => m_kLocalRot; set => m_kLocalRot = Quaternion.Norm(value); }
		public Vector3 localScale { get => m_kLocalScale; set => m_kLocalScale = value; }
		public Vector3 position
		{
			get { return (object)m_pParent == null ? m_kLocalPos : m_pParent.TransformPoint(m_kLocalPos); }
			set { m_kLocalPos = (object)m_pParent == null ? value : m_pParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)m_pParent == null ? m_kLocalRot : m_pParent.rotation * m_kLocalRot; }
			set { Quaternion q = Quaternion.Norm(value); m_kLocalRot = (object)m_pParent == null ? q : Quaternion.Norm(Quaternion.Inverse(m_pParent.rotation) * q); }
		}
		/// <summary>
		/// This stub has only a setter, while Unity's eulerAngles can also be read.
		/// </summary>
		public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => (object)m_pParent == null ? m_kLocalScale : Vector3.Scale(m_pParent.lossyScale, m_kLocalScale);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Transform parent { get => m_pParent; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while ((object)t.m_pParent != null) t = t.m_pParent; return t; } }
		public Transform GetChild(int index) => m_children[index];
		public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_pParent)) return;
			for (Transform a = p; (object)a != null; a = a.m_pParent) if (a == this) return;
			bool was = m_go.Live;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if ((object)m_pParent != null) m_pParent.m_children.Remove(this);
			m_pParent = p;
			if ((object)p != null) p.m_children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				m_kLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			m_go.Refresh(was);
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;

		// Finds a child by name, or a descendant by a "a/b" path; inactive children are found too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform f = null;
				foreach (Transform c in t.m_children) if (c.name == part) { f = c; break; }
				if (f == null) return null;
				t = f;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = m_kLocalPos + m_kLocalRot * Vector3.Scale(m_kLocalScale, p);
			return (object)m_pParent == null ? w : m_pParent.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			if ((object)m_pParent != null) w = m_pParent.InverseTransformPoint(w);
			Vector3 l = Quaternion.Inverse(m_kLocalRot) * (w - m_kLocalPos);
			return new Vector3(Div(l.x, m_kLocalScale.x), Div(l.y, m_kLocalScale.y), Div(l.z, m_kLocalScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;
		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject g in EngineHost.Scene())
					if (g.activeInHierarchy && g.tag == "MainCamera")
						foreach (Component c in g.m_comps) if (c is Camera k && k.enabled) return k;
				return null;
			}
		}
		float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		float Aspect => (float)Screen.width / Screen.height;
		public Ray ScreenPointToRay(Vector3 p)
		{
			var d = new Vector3((p.x / Screen.width * 2 - 1) * TanHalf * Aspect, (p.y / Screen.height * 2 - 1) * TanHalf, 1);
			Vector3 w = transform.TransformDirection(d);
			return new Ray(transform.position + w * nearClipPlane, w);
		}
		public Vector3 WorldToScreenPoint(Vector3 v)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (v - transform.position);
			float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			return new Vector3((l.x / z / (TanHalf * Aspect) + 1) * 0.5f * Screen.width, (l.y / z / TanHalf + 1) * 0.5f * Screen.height, l.z);
		}
	}

	public class AnimationClip : Object
	{
		/// <summary>
		/// Every clip here lasts one second unless the field is changed, while in Unity length is
		/// read-only and comes from the clip's data.
		/// </summary>
		public float length = 1;
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public bool enabled;
		public float length => clip != null ? clip.length : 0;
	}

	// A played state's time runs by deltaTime each frame; at its length it stops there.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		List<AnimationState> m_states = new List<AnimationState>();
		public AnimationState this[string name] => m_states.Find(s => s.name == name);
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public void AddClip(AnimationClip c, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) m_states.Add(s = new AnimationState { name = newName });
			s.clip = c;
		}
		public bool Play()
		{
			if (clip == null) return false;
			AnimationState s = m_states.Find(x => x.clip == clip);
			if (s == null) AddClip(clip, clip.name);
			return Play(s != null ? s.name : clip.name);
		}
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in m_states) if (o != s) o.enabled = false;
			if (!s.enabled) s.time = 0;
			s.enabled = true;
			return true;
		}
		public void Rewind() { foreach (AnimationState s in m_states) s.time = 0; }
		// No pose is computed, so there is nothing to sample.
		public void Sample() { }
		internal void Advance(float dt)
		{
			foreach (AnimationState s in m_states)
			{
				if (!s.enabled) continue;
				s.time += dt;
				if (s.time >= s.length) { s.time = s.length; s.enabled = false; }
			}
		}
	}

	public struct AnimatorStateInfo
	{
		int m_iHash;
		float m_fTime;
		internal AnimatorStateInfo(int hash, float time) { m_iHash = hash; m_fTime = time; }
		public int nameHash => m_iHash;
		public float normalizedTime => m_fTime;
	}

	// States are names only; each state lasts one second, so normalizedTime = seconds in state * speed.
	public class Animator : Behaviour
	{
		public float speed = 1;
		string m_strState;
		float m_fTime;
		public string currentState => m_strState;
		/// <summary>
		/// The layer argument is ignored in this stub, while Unity plays the state on the given
		/// layer.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (!float.IsInfinity(normalizedTime)) m_fTime = normalizedTime;
			else if (stateName != m_strState) m_fTime = 0;
			m_strState = stateName;
		}
		/// <summary>
		/// The fade time is ignored here and the state switches at once, while Unity blends the two
		/// states over transitionDuration.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateName, layer, normalizedTime);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(StringToHash("Base Layer." + m_strState), m_fTime);
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) { h ^= c; h *= 16777619; }
			return (int)h;
		}
		internal void Advance(float dt) => m_fTime += dt * speed;
	}
}
