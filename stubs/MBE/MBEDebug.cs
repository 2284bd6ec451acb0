// Stand-in for the maker's debug logger MBEDebug (the maker's library is not in the repository).
using UnityEngine;

public static class MBEDebug
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	/// <summary>
	/// Logs the object's name as a warning.
	/// </summary>
	public static void LogWarningObject(Object obj)
	{
		Debug.LogWarning((obj == null) ? "Null" : obj.name);
	}
}
