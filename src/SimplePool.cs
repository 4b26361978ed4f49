using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Object pools keyed by the name given to Preload. Spawn reuses an inactive copy, or makes a new
/// one when the pool is empty; Despawn deactivates the object and returns it to its pool. A spawned
/// object keeps the state it had when despawned, so callers re-initialise it.
/// </summary>
public static class SimplePool
{
	class Pool
	{
		public GameObject m_Prefab;
		public Stack<GameObject> m_Inactive = new Stack<GameObject>();

		public GameObject Spawn(Vector3 pos, Quaternion rot)
		{
			GameObject obj = null;
			while (obj == null && m_Inactive.Count > 0)
			{
				// A pooled object may have been destroyed with its scene.
				obj = m_Inactive.Pop();
			}
			if (obj == null)
			{
				obj = Object.Instantiate(m_Prefab, pos, rot);
				m_Members[obj] = this;
			}
			obj.transform.position = pos;
			obj.transform.rotation = rot;
			obj.SetActive(true);
			return obj;
		}

		public void Despawn(GameObject obj)
		{
			obj.SetActive(false);
			if (!m_Inactive.Contains(obj))
			{
				m_Inactive.Push(obj);
			}
		}
	}

	static Dictionary<string, Pool> m_Pools = new Dictionary<string, Pool>();
	static Dictionary<GameObject, Pool> m_Members = new Dictionary<GameObject, Pool>();

	/// <summary>
	/// Creates the pool with qty inactive copies. A pool that already exists is kept as it is.
	/// </summary>
	public static void Preload(GameObject prefab, int qty, string name)
	{
		if (m_Pools.ContainsKey(name))
		{
			return;
		}
		Pool pool = new Pool();
		pool.m_Prefab = prefab;
		m_Pools[name] = pool;
		List<GameObject> objs = new List<GameObject>();
		for (int i = 0; i < qty; i++)
		{
			objs.Add(pool.Spawn(Vector3.zero, Quaternion.identity));
		}
		for (int i = 0; i < qty; i++)
		{
			pool.Despawn(objs[i]);
		}
	}

	public static GameObject Spawn(string name, Vector3 pos, Quaternion rot)
	{
		return m_Pools[name].Spawn(pos, rot);
	}

	/// <summary>
	/// An object that came from no pool is destroyed instead.
	/// </summary>
	public static void Despawn(GameObject obj)
	{
		Pool pool;
		if (m_Members.TryGetValue(obj, out pool))
		{
			pool.Despawn(obj);
		}
		else
		{
			Object.Destroy(obj);
		}
	}

	/// <summary>
	/// Empties every pool; the inactive copies are destroyed.
	/// </summary>
	public static void Release()
	{
		foreach (Pool pool in m_Pools.Values)
		{
			foreach (GameObject obj in pool.m_Inactive)
			{
				if (obj != null)
				{
					Object.Destroy(obj);
				}
			}
		}
		m_Pools.Clear();
		m_Members.Clear();
	}
}
