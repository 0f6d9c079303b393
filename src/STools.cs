using UnityEngine;

public static class STools
{
	/// <summary>
	/// A random element of the array, each equally likely.
	/// </summary>
	public static T RandomSelect<T>(T[] items)
	{
		return items[Random.Range(0, items.Length)];
	}
}
