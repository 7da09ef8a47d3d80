// Plain stand-in for the engine's API: sound, art assets, renderers, particles, text meshes and
// Resources. Nothing is heard or drawn: the components only keep their state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter }

	public class AudioClip : Object
	{
		public float length = 1;
	}

	// Plays for its clip's length (over the pitch) of game time.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		bool m_bOn;
		float m_fEnd;
		int m_iPlayFrame = -1, m_iPlayIndex;
		// For the host, not the engine's: the clips it played, one-shots included, in order. Play stops the
		// clip Play started before, so one started in the same frame is never heard and is not kept.
		public readonly List<AudioClip> Played = new List<AudioClip>();
		public bool isPlaying => m_bOn && Time.time < m_fEnd;
		public void Play()
		{
			if (clip == null) return;
			if (m_iPlayFrame == Time.frameCount) Played.RemoveAt(m_iPlayIndex);
			m_iPlayFrame = Time.frameCount;
			m_iPlayIndex = Played.Count;
			Played.Add(clip);
			m_bOn = true;
			m_fEnd = Time.time + Length(clip);
		}
		public void PlayOneShot(AudioClip c, float volumeScale = 1)
		{
			if (c == null) return;
			Played.Add(c);
			if (!isPlaying) m_fEnd = 0;
			m_bOn = true;
			m_fEnd = Mathf.Max(m_fEnd, Time.time + Length(c));
		}
		public void Stop() => m_bOn = false;
		float Length(AudioClip c) => c.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
	}

	public class Texture : Object { }
	public class Sprite : Object { }
	public class Font : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Type[] s_blanks = { typeof(AudioClip), typeof(Texture), typeof(Sprite), typeof(Material), typeof(AnimationClip), typeof(Font) };
		internal static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		// Text from the Resources folder beside the program; a blank placeholder for sound and art.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object o;
			if (s_loaded.TryGetValue(key, out o) && o) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			o = null;
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".txt", ".json", ".csv", ".bytes" })
				{
					string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(f)) { o = new TextAsset { name = name, text = File.ReadAllText(f) }; break; }
				}
			if (systemTypeInstance == typeof(GameObject)) o = EngineHost.Prefab(name);
			else if (Array.IndexOf(s_blanks, systemTypeInstance) >= 0)
			{
				o = (Object)Activator.CreateInstance(systemTypeInstance);
				o.name = name;
			}
			if (o != null) s_loaded[key] = o;
			return o;
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		public int sortingOrder;
		bool m_bOwnMaterial;
		// As in the engine, the first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!m_bOwnMaterial)
				{
					sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material();
					m_bOwnMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; m_bOwnMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text;
		public int fontSize;
		public TextAnchor anchor;
	}

	// No particles are simulated or drawn, so playing and stopping change nothing to see.
	public class ParticleSystem : Component
	{
		public void Play(bool withChildren = true) { }
		public void Stop(bool withChildren = true) { }
	}
}
