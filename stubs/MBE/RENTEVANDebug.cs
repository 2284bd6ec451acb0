// Stand-in for the studio's debug logger RENTEVANDebug (the maker's library is not in the repository).
using UnityEngine;

public static class RENTEVANDebug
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
}
