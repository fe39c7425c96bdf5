// Stand-in for the TrashMan object pool: spawn reuses a despawned copy of the prefab or makes a new
// one; despawn deactivates the object and keeps it for reuse.
using System.Collections.Generic;
using UnityEngine;

public static class TrashMan
{
	static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
	static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

	public static GameObject spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		Stack<GameObject> pool;
		if (pools.TryGetValue(prefab, out pool)) {
			while (pool.Count > 0) {
				GameObject reused = pool.Pop();
				if (reused != null) {
					reused.transform.position = position;
					reused.transform.rotation = rotation;
					reused.SetActive(true);
					return reused;
				}
			}
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		prefabOf[go] = prefab;
		return go;
	}

	public static void despawn(GameObject go)
	{
		GameObject prefab;
		if (!prefabOf.TryGetValue(go, out prefab)) {
			Object.Destroy(go);
			return;
		}
		go.SetActive(false);
		if (!pools.ContainsKey(prefab)) {
			pools[prefab] = new Stack<GameObject>();
		}
		pools[prefab].Push(go);
	}
}
