using UnityEngine;

/// <summary>
/// The T placed in the scene, found even while inactive. Init runs once when it is first found, and
/// the object is kept across scene loads.
/// </summary>
public class ISSingleton<T> : MonoBehaviour where T : ISSingleton<T>
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>(true);
				if (instance != null)
				{
					instance.Init();
					DontDestroyOnLoad(instance.gameObject);
				}
			}
			return instance;
		}
	}

	protected virtual void Init()
	{
	}
}
