using UnityEngine;

/// <summary>
/// Component lookups that fail loudly, naming the missing component and the object.
/// </summary>
public static class ComponentExtensions
{
	public static T GetRequiredComponent<T>(this Component component)
	{
		return Required(component.GetComponent<T>(), component);
	}

	public static T GetRequiredComponentInChildren<T>(this Component component)
	{
		return Required(component.GetComponentInChildren<T>(), component);
	}

	private static T Required<T>(T result, Component component)
	{
		if (result == null)
		{
			throw new MissingComponentException("There is no " + typeof(T).Name + " on " + component.name);
		}
		return result;
	}
}
