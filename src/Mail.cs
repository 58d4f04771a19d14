/*
 * Passes values between scenes through a store keyed first by scene name and then by key, reached
 * through static wrappers on the singleton instance. Overloads without a scene argument use the
 * active scene's name. When a scene unloads, its entries are cleared but its inner dictionary
 * stays.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Mail : Singleton<Mail>
{
	public Dictionary<string, Dictionary<string, object>> packages = new Dictionary<string, Dictionary<string, object>>();

	void Awake()
	{
		SceneManager.sceneUnloaded += SceneManagerOnSceneUnloaded;
	}

	void SceneManagerOnSceneUnloaded(Scene scene)
	{
		if (packages.ContainsKey(scene.name))
		{
			packages[scene.name].Clear();
		}
	}

	/// <summary>
	/// Returns defaultValue when the scene or key is missing; a stored value of another type makes
	/// the cast throw instead of falling back.
	/// </summary>
	T InternalGetPackage<T>(string scene, string key, T defaultValue)
	{
		if (packages.ContainsKey(scene))
		{
			if (packages[scene].ContainsKey(key))
			{
				return (T)packages[scene][key];
			}
		}

		return defaultValue;
	}

	T InternalGetPackage<T>(string key, T defaultValue)
	{
		return InternalGetPackage<T>(SceneManager.GetActiveScene().name, key, defaultValue);
	}

	public static T GetPackage<T>(string scene, string key, T defaultValue)
	{
		return Instance.InternalGetPackage(scene, key, defaultValue);
	}

	public static T GetPackage<T>(string key, T defaultValue)
	{
		return Instance.InternalGetPackage(key,  defaultValue);
	}

	void InternalAddPackage(string scene, string key, object value)
	{
		// Creates the scene's inner dictionary on first use; the indexer assignment then
		// overwrites any value already stored under that key.
		if (!packages.ContainsKey(scene))
		{
			packages.Add(scene, new Dictionary<string, object>());
		}

		packages[scene][key] = value;
	}

	void InternalAddPackage(string key, object value)
	{
		InternalAddPackage(SceneManager.GetActiveScene().name, key, value);
	}

	public static void AddPackage(string scene, string key, object value)
	{
		Instance.InternalAddPackage(scene, key, value);
	}

	public static void AddPackage(string key, object value)
	{
		Instance.InternalAddPackage(key, value);
	}

	bool InternalHasPackage(string scene, string key)
	{
		return packages.ContainsKey(scene) && packages[scene].ContainsKey(key);
	}
	
	bool InternalHasPackage(string key)
	{
		return InternalHasPackage(SceneManager.GetActiveScene().name, key);
	}
	
	public static bool HasPackage(string scene, string key)
	{
		return Instance.InternalHasPackage(scene, key);
	}
	public static bool HasPackage(string key)
	{
		return Instance.InternalHasPackage(key);
	}
}
