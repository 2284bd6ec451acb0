/*
 * Sets up a cut-in background: Awake applies the configured scale and copies positions, duration
 * and delay into an optional TweenPosition, which runs while the object is enabled.
 */
using UnityEngine;
/// <summary>
/// カットイン用背景クラス
/// </summary>
public class CutInBackImage : MonoBehaviour {
	
	/// <summary>
	/// Must be assigned along with data, since Awake sets its scale without a null check.
	/// </summary>
	public UITexture UItex;

	//カットイン用背景入力データ設定用
	[System.Serializable]
	public class InputData
	{
		public Vector3 scale;		// 初期化Scale
		public Vector3 fromPos;		// 開始位置
		public Vector3 toPos;		// 終了位置
		public float duration;		// 実行時間
        public float delay;         // 遅延開始時間
	}
	public InputData data;

	//カットイン用背景参照データ設定用
	[System.Serializable]
	public class RefData
	{
		public TweenPosition TwnPos;		// 位置Tween用
	}
	public RefData refData;

	// OnAwake
	void Awake()
	{
		//Scale設定
		UItex.transform.localScale = data.scale;

		//Tween用設定
		if(refData.TwnPos != null)
        {
			refData.TwnPos.to = data.toPos;
			refData.TwnPos.from = data.fromPos;
			refData.TwnPos.duration = data.duration;
            refData.TwnPos.delay = data.delay;
		}
	}
	
	// OnEnable
	void	OnEnable()
	{
		//TweenPosition有効
		if(refData.TwnPos != null)
		{
			refData.TwnPos.enabled = true;
		}
	}
	
	// OnDisable
	void OnDisable()
	{
		//TweenPosition無効
		if(refData.TwnPos != null)
		{
			// Rewinding before disabling makes each re-enable replay the slide from fromPos.
			refData.TwnPos.ResetToBeginning();
			refData.TwnPos.enabled = false;
		}
	}
}
