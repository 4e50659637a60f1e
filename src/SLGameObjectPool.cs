using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ready-made copies of effect prefabs, built ahead so an effect does not have to be built when it
/// plays. Instance finds the loaded pool or creates one on first use; the pool belongs to the
/// current scene and goes with it. The copies wait inactive under the pool object.
/// </summary>
public class SLGameObjectPool : MonoBehaviour
{
	private static SLGameObjectPool _instance;

	public static SLGameObjectPool Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SLGameObjectPool>();
				if (_instance == null)
				{
					GameObject obj = new GameObject("SLGameObjectPool");
					_instance = obj.AddComponent<SLGameObjectPool>();
				}
			}
			return _instance;
		}
	}

	private Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>
	/// Tops the prefab's pool up to count copies. Registering the same prefab again adds only the
	/// missing copies, so a pool never holds fewer than the largest count asked for.
	/// </summary>
	public void RegisterPoolingObject(GameObject prefab, int count)
	{
		if (prefab == null)
		{
			return;
		}
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			pools[prefab] = pool;
		}
		// Copies destroyed from outside no longer count.
		pool.RemoveAll(item => item == null);
		while (pool.Count < count)
		{
			GameObject obj = Instantiate(prefab, transform);
			obj.SetActive(false);
			pool.Add(obj);
		}
	}
}
