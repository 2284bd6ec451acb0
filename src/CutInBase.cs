using UnityEngine;

/// <summary>
/// カットインの基本クラス
/// </summary>
public class CutInBase : MonoBehaviour
{

	/// <summary>
	/// コールバック関数設定
	/// </summary>
	/// <param name="finishCallBack">コールバック関数</param>
	public void SetFinishCallBack(CutInManager.FinishReceiveDelegate finishCallBack)
	{
		// Only one callback is held. A later call replaces the earlier one.
		callBack = finishCallBack;
	}
	
	protected CutInManager.FinishReceiveDelegate callBack;
}
