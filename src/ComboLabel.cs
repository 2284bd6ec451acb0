/*
 * Shows a combo count by handing it to the first inactive label in a fixed pool. When every label
 * is active the count is not shown, and AddLabel returns true in either case.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 連続攻撃数を表示するラベルを管理する
/// </summary>
public class ComboLabel : MonoBehaviour
{
	[SerializeField]
	private	List<ComboLabelObject>	labelObject = null;

	/// <summary>
	/// コンボラベルを追加する
	/// </summary>
	public bool AddLabel(int comboNum, Vector3 pos)
	{
		bool result = true;

		foreach( var label in labelObject ){
			if(label.IsActive == false ){
				label.SetParameter( comboNum.ToString(), pos );
				label.Play();
				break;
			}
		}
		return result;
	}
}
