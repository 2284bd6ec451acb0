using UnityEngine;

/// <summary>
/// Sound define.
/// </summary>
public class SoundDefine {

	//=========================================================================
	// BGM
	/// <summary>
	/// The BGM battle.
	/// </summary>
	public const string BGM_BATTLE			= "polp";
	
	//=========================================================================
	// SE
	/// <summary>
	/// The button ok.
	/// </summary>
	public const string BUTTON_OK			= "";
}
