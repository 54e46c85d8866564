// Stand-in for ObjectPool (the simple prefab pool script with CreatePool/Spawn/Recycle), written from the game's calls.
// Pools are keyed by the prefab's GameObject; each spawned instance remembers its prefab.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static readonly Dictionary<GameObject, List<GameObject>> idle = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
	static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

	public static void CreatePool<T>(T prefab) where T : Component
	{
		if (prefab != null && !idle.ContainsKey(prefab.gameObject))
			idle[prefab.gameObject] = new List<GameObject>();
	}

	public static T Spawn<T>(T prefab, Vector3 position) where T : Component
	{
		GameObject key = prefab.gameObject;
		GameObject obj = null;
		List<GameObject> list;
		if (idle.TryGetValue(key, out list))
		{
			list.RemoveAll(o => o == null);   // destroyed instances drop out
			if (list.Count > 0) { obj = list[list.Count - 1]; list.RemoveAt(list.Count - 1); }
		}
		if (obj == null)
		{
			obj = Object.Instantiate(key, position, Quaternion.identity);
			prefabOf[obj] = key;
		}
		obj.transform.parent = null;
		obj.transform.position = position;
		obj.transform.rotation = Quaternion.identity;
		obj.SetActive(true);
		return obj.GetComponent<T>();
	}

	// Called both as ObjectPool.Recycle(obj) and as the extension obj.Recycle().
	public static void Recycle<T>(this T obj) where T : Component
	{
		GameObject go = obj.gameObject;
		GameObject prefab;
		if (!prefabOf.TryGetValue(go, out prefab)) { Object.Destroy(go); return; }
		List<GameObject> list;
		if (!idle.TryGetValue(prefab, out list)) idle[prefab] = list = new List<GameObject>();
		if (list.Exists(o => ReferenceEquals(o, go))) return;   // already recycled
		go.transform.parent = null;
		go.SetActive(false);
		list.Add(go);
	}
}
