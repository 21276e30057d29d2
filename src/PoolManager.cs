/*
 * Keeps one list of instances per prefab. Get reuses an inactive instance or instantiates a new
 * one, and ReturnAllPoolObjects deactivates every live instance so later Get calls can reuse them.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PoolManager
{
	private static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject Get(GameObject _prefab, Vector3 _position, Quaternion _rotation)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(_prefab, out pool))
		{
			pool = new List<GameObject>();
			pools[_prefab] = pool;
		}
		// In Unity, destroyed instances compare equal to null, so they are dropped before the
		// search.
		pool.RemoveAll(o => o == null);

		GameObject obj = pool.Find(o => !o.activeSelf);
		if (obj == null)
		{
			obj = Object.Instantiate(_prefab, _position, _rotation);
			pool.Add(obj);
		}
		obj.transform.position = _position;
		obj.transform.rotation = _rotation;
		obj.SetActive(true);
		return obj;
	}

	public static T Get<T>(GameObject _prefab, Vector3 _position, Quaternion _rotation) where T : Component
	{
		return Get(_prefab, _position, _rotation).GetComponent<T>();
	}

	public static void ReturnAllPoolObjects(GameObject _prefab)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(_prefab, out pool))
			return;
		pool.RemoveAll(o => o == null);
		foreach (GameObject obj in pool)
			obj.SetActive(false);
	}
}
