using UnityEngine;

/// <summary>
/// A story script as stored in its asset bundle ("Story/Scripts/name.ast").
/// commandList holds one command a line, its fields split on commas, the first field a name of
/// ADVCommand.COMMAND_LIST (e.g. "MessageDraw,0.05,24,0,false,false,Hello").
/// Each resource list holds "key,name" lines; the commands refer to a resource by its key.
/// </summary>
public class ADVScriptableObject : ScriptableObject
{
	public string[] commandList;

	public string[] characterResourceList;
	public string[] bgmResourceList;
	public string[] bgResourceList;
	public string[] seResourceList;
	public string[] voiceResourceList;
	public string[] graphicsResourceList;
}
