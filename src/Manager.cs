using UnityEngine;

/// <summary>
/// Access to the one manager of type T in the scene.
/// </summary>
public static class Manager<T> where T : Object
{
	public static T Get()
	{
		return Object.FindObjectOfType<T>();
	}
}
