/*
 * Builders for scene objects and assets. Register makes the prefabs and then binds four scene
 * names to the methods that build them. Go creates and places an object; Add, UI, Label and the
 * others layer one component and its settings on top of Go. Asset loads a prefab that has already
 * been made, by name.
 */
using UnityEngine;
using UnityEngine.UI;

// The scenes and prefabs a scene file would hold: only the objects and values the scripts read.
public static partial class Scenes
{
	/// <summary>
	/// Serves both as the registered scene name and as the map's LoadName in the menu.
	/// </summary>
	public const string MapScene = "MPDesert";

	public static void Register()
	{
		// Prefabs are made before any scene is registered.
		MakePrefabs();
		Host.RegisterScene("Menu", Menu);
		Host.RegisterScene("Mission1", Mission);
		Host.RegisterScene(MapScene, Map);
		Host.RegisterScene("Kit", Kit);
	}

	public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
		{
			// Parenting comes first, so the position is local to the parent; with no parent it is
			// a world position.
			g.transform.SetParent(parent);
		}
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return Go(name, parent, x, y, z).AddComponent<T>();
	}

	public static GameObject UI(string name, Transform parent)
	{
		GameObject g = Go(name, parent);
		// The added RectTransform is what makes it a UI element.
		g.AddComponent<RectTransform>();
		return g;
	}

	public static T UI<T>(string name, Transform parent) where T : Component
	{
		return UI(name, parent).AddComponent<T>();
	}

	public static Text Label(string name, Transform parent, string text = "")
	{
		Text t = UI<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static GameObject Off(GameObject g)
	{
		// Off returns the same object so calls can chain.
		g.SetActive(false);
		return g;
	}

	public static Translator Tr(GameObject g, string en, string ru)
	{
		Translator t = g.AddComponent<Translator>();
		t.English = en;
		t.Russian = ru;
		return t;
	}

	public static AnimationClip Anim(string name, float length)
	{
		AnimationClip c = new AnimationClip();
		c.name = name;
		c.length = length;
		return c;
	}

	public static AudioClip Sound(string name, float length = 0.5f)
	{
		AudioClip c = new AudioClip();
		c.name = name;
		c.length = length;
		return c;
	}

	public static Texture2D Tex(string name)
	{
		// Texture and Icon are 1×1. The sprite covers the whole texel, and its pivot is the zero
		// corner.
		Texture2D t = new Texture2D(1, 1);
		t.name = name;
		return t;
	}

	public static Sprite Icon(string name)
	{
		Sprite s = Sprite.Create(Tex(name), new Rect(0, 0, 1, 1), Vector2.zero);
		s.name = name;
		return s;
	}

	public static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger = false)
	{
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.center = center;
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	public static Rigidbody Body(GameObject g, bool gravity, bool kinematic = false)
	{
		Rigidbody r = g.AddComponent<Rigidbody>();
		r.useGravity = gravity;
		r.isKinematic = kinematic;
		return r;
	}

	// A prefab: an asset registered by its name (Resources.Load, PhotonNetwork.Instantiate).
	public static GameObject Prefab(string name)
	{
		return Host.MakePrefab(name);
	}

	// A prefab made before, as the code loads it.
	public static GameObject Asset(string name)
	{
		// The cast throws InvalidCastException if the loaded asset is not a GameObject.
		return (GameObject)Resources.Load(name);
	}

	// An effect that removes itself (DestroyTime).
	static GameObject Effect(string name, float time = 3)
	{
		GameObject p = Prefab(name);
		p.AddComponent<PhotonView>();
		// The effect is destroyed after time seconds, 3 by default.
		p.AddComponent<DestroyTime>().destroyTime = time;
		return p;
	}

	public static GameObject Ground(float x, float z, float size = 400)
	{
		GameObject g = Go("Ground", null, x, 0, z);
		// The box is centred 0.5 below, so its top lies at y = 0; size 400 spans ±200 around (x,
		// z).
		Box(g, new Vector3(0, -0.5f, 0), new Vector3(size, 1, size));
		return g;
	}

	public static GameObject MainCamera(string name, Transform parent = null, float y = 0)
	{
		Camera c = Add<Camera>(name, parent, 0, y, 0);
		c.tag = "MainCamera";
		return c.gameObject;
	}
}
