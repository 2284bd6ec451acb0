/*
 * Writes five attack totals, one per attribute, and a recovery total into labels, reading
 * attackSum by attribute index.
 */
using UnityEngine;


// デッキの属性ごとの攻撃合計と回復を表示するクラス
public class DeckEdit_TeamParamPanel : MonoBehaviour
{
	[SerializeField]
	UILabel ATK_FIREnumber;
	[SerializeField]
	UILabel ATK_WATERnumber;
	[SerializeField]
	UILabel ATK_WINDnumber;
	[SerializeField]
	UILabel ATK_SUNnumber;
	[SerializeField]
	UILabel ATK_NUCLEARnumber;
	[SerializeField]
	UILabel RECVRYnumber;
	

	// 属性ごとの攻撃合計と回復を表示する
	public void setParameter( int[] attackSum, int recvry )
	{
		// Only indices 0 to 4 are read. Index 1 goes to the wind label and index 2 to the water
		// label, so the array follows the attribute values rather than the label order.
		ATK_FIREnumber.text 	= string.Empty + attackSum[0];
		ATK_WATERnumber.text 	= string.Empty + attackSum[2];
		ATK_WINDnumber.text 	= string.Empty + attackSum[1];
		ATK_SUNnumber.text 		= string.Empty + attackSum[3];
		ATK_NUCLEARnumber.text 	= string.Empty + attackSum[4];
		RECVRYnumber.text 		= string.Empty + recvry;
	}

	void Start()
	{

	}
}
