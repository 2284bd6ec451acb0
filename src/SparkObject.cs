/*
 * On Awake, moves the white board to the world origin; OnFinish tells the referenced BattleUnit
 * that its break animation has finished, and does nothing when no unit is set.
 */
using UnityEngine;

public class SparkObject : MonoBehaviour {

	//--- inspector ------------
	[SerializeField] public BattleUnit sparkUnit; // ユニットへの参照
	[SerializeField] public GameObject whiteBoard; // 白幕
	//--------------------------

	public void Awake() {
		// 白幕を画面中央に移動
		if( whiteBoard != null ) {
			Vector3 pos = Vector3.zero;
			whiteBoard.transform.position = pos;
		}
	}

	public void OnFinish(){
		if( sparkUnit != null ) {
			sparkUnit.FinishedBreakAnimation();
		}
	}

}
