/*
 * Shows a remaining time in seconds on a label as "あと mm:ss".
 */
using System;
using UnityEngine;

/// <summary>
/// 経過時間を表示する(クエスト進行画面などで用いる)
/// </summary>
public class HeaderChargeTime : MonoBehaviour
{
	public UILabel label;	//標示するラベルの参照

	//外部からのアクセスできるパブリック関数-------------------------------
	//ラベルを壊す/表示する
	public bool LabelEnuble
	{
		get
		{
			return this.label.enabled;
		}
		set
		{
			this.label.enabled = value;
		}
	}

	//残り秒数を分:秒の形式でラベルに表示する
	public void setRendererTime(double time)
	{
		// Format indexes 1 and 2 skip the leading 0; for example, 125.7 truncates to 125 and gives
		// "あと 02:05", and 6000 seconds or more prints three or more minute digits.
		label.text = "あと " + String.Format("{1:D2}:{2:D2}", 0, (int)time / 60, (int)time % 60);
	}
	//----------------------------------------------------------------------
}
