using UnityEngine;

/// <summary>
/// Account transfer screen. Its level and server call are not in the repository; what PreLoad
/// reads of it is kept: the flag that a transfer has just been made, so the next download
/// includes the voices.
/// </summary>
public class InheritAccountScene : Scene
{
	public static bool s_IsInheritAccount = false;
}
