using UnityEngine;

/// <summary>
/// A MonoBehaviour with one instance that outlives scene loads. Instance finds the loaded copy, or
/// creates one on first use when no scene holds it. The first copy to wake survives; any later copy
/// destroys its object at the end of the frame.
/// </summary>
public class PersistentSingleton<T> : MonoBehaviour where T : Component
{
	protected static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					_instance = obj.AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		if (_instance == null)
		{
			_instance = this as T;
		}
		if (_instance == this)
		{
			DontDestroyOnLoad(transform.gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
