// Plain stand-in of the Unity engine: built-in components (Camera, physics, rendering, particles, text, audio, cloth); fields and calls only, no physics or drawing.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }
	public enum RuntimePlatform { Android = 11 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				return Engine.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		float HalfHeight { get { return MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight * p.z, w = h * aspect;
			return new Vector3((p.x / w + 1) / 2 * Screen.width, (p.y / h + 1) / 2 * Screen.height, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight * position.z, w = h * aspect;
			var p = new Vector3((position.x / Screen.width * 2 - 1) * w, (position.y / Screen.height * 2 - 1) * h, position.z);
			return transform.position + transform.rotation * p;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;
	}

	public class Collider : Component { }

	public class Collision
	{
		public Collision(GameObject other) { gameObject = other; }
		public GameObject gameObject { get; private set; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
		/// <summary>
		/// Only the _MainTex property is kept in this stub; Unity's Material stores a texture under
		/// any property name.
		/// </summary>
		public void SetTexture(string propertyName, Texture texture) { if (propertyName == "_MainTex") mainTexture = texture; }
	}

	public class Renderer : Component
	{
		Material[] mats = { new Material() };
		Material own;
		public bool enabled { get; set; } = true;

		public Material material
		{
			get
			{
				if (mats.Length == 0) mats = new Material[1];
				if (mats[0] == null || mats[0] != own) own = mats[0] = mats[0] == null ? new Material() : new Material(mats[0]) { name = mats[0].name + " (Instance)" };
				return mats[0];
			}
			set { if (mats.Length == 0) mats = new Material[1]; own = mats[0] = value; }
		}
		public Material[] materials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }

		internal override void OnCloned() { mats = (Material[])mats.Clone(); own = null; }
	}

	public class TrailRenderer : Renderer
	{
		public float time;
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// These calls do nothing in this stub, whereas Unity's ParticleSystem starts, stops and
		/// clears its particles.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// No sound is played by either overload in this stub, unlike Unity, which plays the clip
		/// at the position.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class InteractiveCloth : Component
	{
		public bool enabled { get; set; } = true;
	}
}
