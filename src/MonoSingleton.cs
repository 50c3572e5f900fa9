using UnityEngine;

// One live T: the cached one, else one found in the scene, else a new GameObject with T.
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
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
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}

	// A root object (a manager or a created singleton) is kept across scene loads.
	public virtual void Awake()
	{
		instance = this as T;
		if (transform.parent == null)
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
