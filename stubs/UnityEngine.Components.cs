// Stand-in for the Unity engine (UnityEngine): assets (Sprite, Texture2D, Material, AudioClip) and the built-in components
// (renderers, Animator, Animation, ParticleSystem, AudioSource, Camera, colliders, rigidbodies, RectTransform, CanvasGroup), GUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		// there is no screen to read from: the pixels stay blank
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Rect rect;
		public Bounds bounds;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
			Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
			return new Sprite { rect = rect, bounds = new Bounds(center, size) };
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		bool ownMaterial;
		// like Unity: reading .material gives this renderer its own copy of the shared material
		public Material material
		{
			get { if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; } return sharedMaterial; }
			set { sharedMaterial = value; ownMaterial = true; }
		}
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(sprite.bounds.center, s), Vector3.Scale(sprite.bounds.size, s));
			}
		}
	}

	public struct AnimatorStateInfo
	{
		string name;
		public AnimatorStateInfo(string name) { this.name = name; }
		public bool IsName(string name) { return this.name == name; }
	}

	// The controller is plain data set by the view files: the entry state and transitions written "from trigger to" ("*" = any state).
	public class Animator : Behaviour
	{
		public string entryState;
		public string[] transitions = new string[0];
		string state;
		readonly HashSet<string> triggers = new HashSet<string>();
		static readonly Dictionary<int, string> hashes = new Dictionary<int, string>();

		public static int StringToHash(string name)
		{
			int h = 17;
			foreach (char c in name) h = h * 31 + c;
			hashes[h] = name;
			return h;
		}
		string Current { get { return state ?? entryState; } }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(Current); }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; Advance(); }
		public void SetTrigger(int id) { SetTrigger(hashes[id]); }
		public void SetTrigger(string name) { triggers.Add(name); Advance(); }
		void Advance()
		{
			for (bool moved = true; moved; )
			{
				moved = false;
				foreach (string t in transitions)
				{
					string[] p = t.Split(' ');
					if ((p[0] == "*" || p[0] == Current) && triggers.Remove(p[1])) { state = p[2]; moved = true; break; }
				}
			}
		}
	}

	public enum QueueMode { PlayNow = 2 }

	public class AnimationState
	{
		public float time, speed = 1f, length;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string clip;
		public AnimationState this[string name]
		{
			get { AnimationState s; if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState(); return s; }
		}
		public bool Play() { return clip != null && Play(clip); }
		public bool Play(string animation) { this[animation].time = 0f; return true; }
		public void PlayQueued(string animation, QueueMode queue) { Play(animation); }
		public void Stop() { }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f, startSpeed = 5f, startSize = 1f, startRotation;
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, spread;
		public bool loop, playOnAwake = true;
		bool playing;
		float endTime;
		// playing until Stop, or until the clip's length has gone by when not looping
		public bool isPlaying { get { return playing && isActiveAndEnabled && (loop || clip == null || clip.length <= 0f || Time.time < endTime); } }
		public void Play()
		{
			playing = true;
			endTime = Time.time + (clip != null ? clip.length / Math.Max(Math.Abs(pitch), 0.01f) : 0f);
		}
		public void Stop() { playing = false; }
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { playing = false; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public static Camera main
		{
			get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; }
		}
		// orthographic projection: viewport (0..1) spans 2*orthographicSize high around the camera position
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographicSize * 2f, w = h * Screen.width / Math.Max(Screen.height, 1);
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * w, p.y + (v.y - 0.5f) * h, p.z + v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / Math.Max(Screen.width, 1), s.y / Math.Max(Screen.height, 1), s.z));
		}
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 center, size = Vector2.one;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	// no physics step runs: forces only change the velocity
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float drag, angularDrag = 0.05f;
		public bool isKinematic;
		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * 0.02f; }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			float falloff = explosionRadius > 0f ? 1f - d.magnitude / explosionRadius : 1f;
			if (falloff > 0f) AddForce(d.normalized * explosionForce * falloff);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta, pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class CanvasGroup : Behaviour
	{
		public bool blocksRaycasts = true;
	}

	// immediate-mode GUI: nothing is drawn in the stand-in
	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
