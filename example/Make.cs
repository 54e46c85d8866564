// Helpers for the scene builders: plain objects, blank placeholder art, buttons, texts and sounds.
using System.Collections.Generic;
using UnityEngine;

public static class Make
{
	static readonly List<GameObject> roots = new List<GameObject>();
	static readonly HashSet<GameObject> keepOff = new HashSet<GameObject>();

	// A scene root held inactive until Activate(), so that its fields are wired before Awake/OnEnable, as when Unity loads a scene.
	public static GameObject Root(string name, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = new Vector3(x, y, z);
		roots.Add(go);
		if (!active) keepOff.Add(go);
		return go;
	}

	public static GameObject Prefab(string name) { return EngineHost.CreatePrefab(name); }

	public static void Activate()
	{
		List<GameObject> list = new List<GameObject>(roots);
		roots.Clear();
		foreach (GameObject go in list)
			if (!keepOff.Contains(go)) go.SetActive(true);
		keepOff.Clear();
	}

	public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		if (!active) go.SetActive(false);
		return go;
	}

	public static Sprite Art(string name)
	{
		Sprite s = new Sprite();
		s.name = name;
		return s;
	}

	public static SpriteRenderer Look(GameObject go)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = Art(go.name);
		return r;
	}

	public static GameObject Pic(GameObject parent, string name, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		GameObject go = Child(parent, name, x, y, z, active);
		Look(go);
		return go;
	}

	public static BoxCollider Box(GameObject go, float w, float h)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = new Vector3(w, h, 1);
		return c;
	}

	public static TextMesh Text(GameObject parent, string name, float x, float y, string text = "")
	{
		TextMesh t = Child(parent, name, x, y, -1).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	public static tk2dTextMesh Text2d(GameObject parent, string name, float x, float y)
	{
		return Child(parent, name, x, y, -1).AddComponent<tk2dTextMesh>();
	}

	// A tk2d button: a picture, a collider a touch hits, and optionally the message it sends (as set in tk2d's inspector).
	public static tk2dUIItem Button(GameObject parent, string name, float x, float y, GameObject target = null, string method = null,
		float w = 80, float h = 40, bool active = true)
	{
		GameObject go = Pic(parent, name, x, y, -1, active);
		Box(go, w, h);
		tk2dUIItem item = go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method ?? "";
		return item;
	}

	// A full-view panel background that takes the touches behind it.
	public static void Backdrop(GameObject panel)
	{
		Box(Pic(panel, panel.name + "Bg"), Host.ViewHalfWidth * 2, Host.ViewHalfHeight * 2);
	}

	public static AudioSource Sound(GameObject go) { return go.AddComponent<AudioSource>(); }

	public static Animator Anim(GameObject go) { return go.AddComponent<Animator>(); }
}
