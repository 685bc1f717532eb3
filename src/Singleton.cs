/*
 * Gives lazy access to one instance of T. It looks for one in the scene, or creates a GameObject
 * named after T. Awake keeps the first instance across scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
	where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();

				if (instance == null)
				{
					var obj = new GameObject { name = typeof(T).Name };
					instance = obj.AddComponent<T>();
				}
			}

			return instance;
		}
	}

	public virtual void Awake()
	{
		// Instance may already have found this object before its Awake.
		if (instance == null || instance == (this as T))
		{
			instance = this as T;
			DontDestroyOnLoad(instance.gameObject);
			return;
		}
		
		if (instance != (this as T))
		{
			// The whole GameObject of the duplicate is destroyed, not only this component.
			Destroy(gameObject); 
		}
	}
}
