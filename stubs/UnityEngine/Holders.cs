// Stand-in for the Unity engine (UnityEngine.dll): animation, audio, rendering and camera state holders, enums, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<int, float> weights = new Dictionary<int, float>();
		/// <summary>
		/// Any name is accepted, and an unset name reads as 0 or false with no warning. Unity logs
		/// a warning for a parameter that its controller does not define.
		/// </summary>
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; floats.TryGetValue(name, out v); return v; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; bools.TryGetValue(name, out v); return v; }
		/// <summary>
		/// The trigger is kept as a bool that stays true, because nothing here consumes it. In
		/// Unity, a transition that uses a trigger resets it.
		/// </summary>
		public void SetTrigger(string name) { bools[name] = true; }
		public void SetLayerWeight(int layer, float weight) { weights[layer] = weight; }
		public float GetLayerWeight(int layer) { float v; return weights.TryGetValue(layer, out v) ? v : (layer == 0 ? 1 : 0); }
	}

	public class Animation : Behaviour
	{
		string playing;
		/// <summary>
		/// Any name starts playing and the call returns true. Unity returns false when no clip of
		/// that name exists.
		/// </summary>
		public bool Play(string name) { playing = name; return true; }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		float left;
		public AudioClip clip;
		public float volume = 1, minDistance = 1;
		public bool isPlaying { get { return left > 0; } }
		public void Play() { left = clip != null ? clip.length : 0; }
		public void PlayOneShot(AudioClip c) { if (c != null) left = Math.Max(left, c.length); }
		public void Stop() { left = 0; }
		internal override void EngineUpdate() { if (left > 0) left -= Time.deltaTime; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		internal Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material shared;
		bool own;
		public Material sharedMaterial { get { return shared; } set { shared = value; own = false; } }
		// Reading material gives this renderer its own copy, as Unity does.
		public Material material
		{
			get { if (!own) { shared = shared != null ? new Material(shared) : new Material(); own = true; } return shared; }
			set { shared = value; own = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		/// <summary>
		/// Fixed at 0.3. In Unity, nearClipPlane is a settable property with that default.
		/// </summary>
		const float nearClipPlane = 0.3f;
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public Ray ViewportPointToRay(Vector3 p)
		{
			float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
			Vector3 d = transform.rotation * new Vector3((p.x * 2 - 1) * h * aspect, (p.y * 2 - 1) * h, 1);
			return new Ray(transform.position + d * nearClipPlane, d);
		}
	}

	public class Terrain : Behaviour
	{
		public float treeDistance = 5000;
		public bool drawHeightmap = true;
	}

	public class WheelCollider : Collider { }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum Space { World, Self }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum SystemLanguage { English = 10, Russian = 30 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
