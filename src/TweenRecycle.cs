/*
 * Replays every UITweener under this object, inactive ones included, each time the object is
 * re-enabled: disabling rewinds them to their start and enabling plays them forward from there.
 */
using UnityEngine;

public class TweenRecycle : MonoBehaviour

{
	/// <summary>
	/// リサイクルのたびに、uitweenを初期位置に戻す
	/// </summary>
	public void OnDisable()
	{
		
		RENTEVANDebug.Log("ondisable");
		//初期位置にリセットするtweenを行う
		UITweener[] twChild = gameObject.GetComponentsInChildren<UITweener>(true);
		if (twChild != null)
		{
			foreach (var data in twChild)
			{
				data.ResetToBeginning();
			}
		}
	}
	/// <summary>
	/// リサイクルのたびに、uitweenを初期位置に戻す
	/// </summary>
	public void OnEnable()
	{
		//初期位置にリセットするtweenを行う
		UITweener[] twChild = gameObject.GetComponentsInChildren<UITweener>(true);
		if (twChild != null) { 
		foreach (var data in twChild) { 
			data.PlayForward();
		}
		}
	}
}
